/*
 * Loads the quiz content from JSON files and images in the streaming assets folder, and keeps the
 * question set in a static field so it can be edited. loadData starts a coroutine that reads the
 * general data file, turns each topic's image into a sprite and raises onGeneralDataLoaded. Only
 * after that does it read the questions file into questionsData. The static add, edit and remove
 * methods change either questionsData or the topics reached through GeneralData, then write the
 * whole affected file back as indented JSON. Each static method that touches questionsData needs
 * the coroutine to have finished, because the field stays null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace QuizMaker
{
    public class LocalDataLoader : DataLoader
    {
        /// <summary>
        /// Reads one image below the images folder into a Texture2D: run load as a coroutine, then
        /// read texture once it ends.
        /// </summary>
        public class ImageLoader
        {
            private string imagePath;

            public Texture2D texture;

            public ImageLoader(string url)
            {
                var dataFolder = Path.Combine(Application.streamingAssetsPath, "localData/images");
                // The given url is joined onto the images folder, so a plain name like "a.png"
                // resolves inside that folder.
                this.imagePath = Path.Combine(dataFolder, url);
            }

            public IEnumerator load()
            {
                // Paths that carry a scheme can't be opened with File, so they are fetched through
                // WWW instead.
                if (this.imagePath.Contains("://"))
                {
                    WWW www = new WWW(this.imagePath);
                    yield return www;
                    // A request error leaves texture null instead of throwing, and
                    // loadTopicsImages treats null as "no image".
                    this.texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
                    www.Dispose();
                }
                else if (File.Exists(this.imagePath))
                {
                    // Reached only when the file exists; otherwise texture keeps its earlier
                    // value, which is null for a fresh loader.
                    byte[] fileData = File.ReadAllBytes(this.imagePath);
                    // LoadImage replaces the 1x1 size with the decoded image's size, and false
                    // keeps the texture readable.
                    Texture2D tex = new Texture2D(1, 1);
                    tex.LoadImage(fileData, false);
                    this.texture = tex;
                    
                }
            }
        }

        /// <summary>
        /// Same two read paths as ImageLoader but for text: json holds the file contents after
        /// load, and stays null when a local file is missing.
        /// </summary>
        public class FileLoader
        {
            private string filePath;
            public string json;

            public FileLoader(string url)
            {
                string dataFolder = Path.Combine(Application.streamingAssetsPath, "localData/");
                this.filePath = Path.Combine(dataFolder, url);
            }

            public IEnumerator load()
            {
                if (this.filePath.Contains("://"))
                {
                    WWW www = new WWW(this.filePath);
                    yield return www;
                    this.json = www.text;
                    www.Dispose();
                }
                else if (File.Exists(this.filePath))
                {
                    this.json = File.ReadAllText(this.filePath);
                }
            }
        }

        /// <summary>
        /// Shared by all the static editing methods; null until loadDataRoutine has parsed
        /// questionsData.json.
        /// </summary>
        private static QuestionsData questionsData;

        private void createDefaultFolder()
        {
        }

        /// <summary>
        /// base.loadData runs first, then reading starts as a coroutine on this component, so
        /// loadData returns before any data is in.
        /// </summary>
        public override void loadData()
        {
            base.loadData();
            this.createDefaultFolder();
            StartCoroutine(this.loadDataRoutine());
        }

        private IEnumerator loadDataRoutine()
        {
            var generalDataLoader = new FileLoader("generalData.json");
            yield return generalDataLoader.load();
            GeneralData generalData = JsonUtility.FromJson<GeneralData>(generalDataLoader.json);

            // Topic images are loaded and onGeneralDataLoaded is raised before the questions file
            // is read, so listeners of that event can't rely on questionsData yet.
            yield return this.loadTopicsImages(generalData);


            var questionsLoader = new FileLoader("questionsData.json");
            yield return questionsLoader.load();
            questionsData = JsonUtility.FromJson<QuestionsData>(questionsLoader.json);

        }

        /// <summary>
        /// Images load one after another. A topic whose image can't be read keeps its current
        /// Sprite and is still passed on in data.
        /// </summary>
        private IEnumerator loadTopicsImages(GeneralData data)
        {
            foreach (Topic t in data.topics)
            {
                var imageLoader = new ImageLoader(t.imageUrl);
                yield return imageLoader.load();

                Texture2D texture = imageLoader.texture;
                if (texture != null)
                {
                    // The sprite covers the whole texture, with its pivot at the centre (0.5,
                    // 0.5); yielding a frame after each sprite spreads the work over frames.
                    t.Sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    yield return null;
                }
            }

            // Raised once, after every topic's image has been tried.
            if (onGeneralDataLoaded != null)
            {
                onGeneralDataLoaded(data);
            }
        }

        /// <summary>
        /// Every loaded question goes into the game whatever the topic's id is; t is only attached
        /// as the game's topic.
        /// </summary>
        public static GeneralGameInfo GenerateGameByTopic(Topic t)
        {
            return new GeneralGameInfo
            {
                topic = t,
                questions = questionsData.questions,
            };
        }

        public static void SaveGeneralData(GeneralData data)
        {
            // Overwrites the whole file in the streaming assets folder with indented JSON.
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "localData/generalData.json"), JsonUtility.ToJson(data, true));
        }

        public static void SaveQuestion(QuestionsData data)
        {
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "localData/questionsData.json"), JsonUtility.ToJson(data, true));
        }

        /// <summary>
        /// answersImages must be at least as long as answersTexts, because both are read with the
        /// same index. Each answer's id is its position, so three texts give ids 0, 1 and 2, and
        /// correctAnswer is stored as given.
        /// </summary>
        public static void AddQuestion(int topicId, string body, string imageUrl, string[] answersTexts, string[] answersImages, int correctAnswer)
        {
            Question _question = new Question();
            _question.id = GetNextQuestionId();
            _question.body = body;
            _question.imageUrl = imageUrl;
            _question.answers = new Answer[answersTexts.Length];
            _question.topicId = topicId;

            for (int i = 0; i < answersTexts.Length; i++)
            {
                _question.answers[i] = new Answer();
                _question.answers[i].id = i;
                _question.answers[i].body = answersTexts[i];
                _question.answers[i].imageUrl = answersImages[i];
            }

            _question.correctAnswer = correctAnswer;

            questionsData.questions.Add(_question);
            SaveQuestion(LocalDataLoader.questionsData);
        }

        /// <summary>
        /// Returns one more than the highest id, or 1 for an empty list: ids 2, 7 and 4 give 8.
        /// Gaps left by removals are not reused.
        /// </summary>
        public static int GetNextQuestionId()
        {
            int nextId = 1;
            foreach (Question item in questionsData.questions)
            {
                if (nextId <= item.id)
                {
                    nextId = item.id + 1;
                }
            }

            return nextId;
        }

        public static QuestionsData GetQuestionsData()
        {
            return questionsData;
        }

        public static void EditQuestion(int questionId, int topicId, string body, string imageUrl, string[] answersTexts, string[] answersImages, int correctAnswer)
        {
            // The question must exist. Find returns null when no question has questionId, and the
            // assignments below need an instance.
            Question _question = questionsData.questions.Find(x => x.id == questionId);
            _question.body = body;
            _question.imageUrl = imageUrl;
            _question.topicId = topicId;
            // The answers are rebuilt from scratch, so their ids are again 0 to n-1 in the order
            // of answersTexts.
            _question.answers = new Answer[answersTexts.Length];

            for (int i = 0; i < answersTexts.Length; i++)
            {
                _question.answers[i] = new Answer();
                _question.answers[i].id = i;
                _question.answers[i].body = answersTexts[i];
                _question.answers[i].imageUrl = answersImages[i];
            }

            _question.correctAnswer = correctAnswer;

            SaveQuestion(LocalDataLoader.questionsData);
        }

        public static void AddTopic(string name, string imageUrl)
        {
            Topic _topic = new Topic();
            _topic.id = GetNextTopicId();
            _topic.name = name;
            _topic.imageUrl = imageUrl;

            GeneralData generalData = GeneralData.Data;
            // topics is an array, so it is copied into a list, extended and stored back as a new
            // array on the shared GeneralData.Data.
            List<Topic> list = new List<Topic>(generalData.topics);
            list.Add(_topic);
            generalData.topics = list.ToArray();

            SaveGeneralData(generalData);
        }

        /// <summary>
        /// Same rule as GetNextQuestionId, applied to the topics in GeneralData.Topics.
        /// </summary>
        public static int GetNextTopicId()
        {
            int nextId = 1;
            foreach (Topic item in GeneralData.Topics)
            {
                if (nextId <= item.id)
                {
                    nextId = item.id + 1;
                }
            }

            return nextId;
        }

        public static void EditTopic(int topicId, string name, string imageUrl)
        {
            List<Topic> list = new List<Topic>(GeneralData.Topics);
            // The list copy only serves Find. The edit lands on the Topic object taken from
            // GeneralData.Topics, and then GeneralData.Data is written out.
            Topic _topic = list.Find(x => x.id == topicId);
            _topic.name = name;
            _topic.imageUrl = imageUrl;

            SaveGeneralData(GeneralData.Data);
        }

        public static void RemoveQuestion(int id)
        {
            // The id must exist: FindIndex gives -1 otherwise, and RemoveAt rejects that index.
            int index = questionsData.questions.FindIndex(x => x.id == id);
            questionsData.questions.RemoveAt(index);

            SaveQuestion(LocalDataLoader.questionsData);
        }

        public static void RemoveTopic(int id)
        {
            GeneralData generalData = GeneralData.Data;
            List<Topic> list = new List<Topic>(generalData.topics);
            int index = list.FindIndex(x => x.id == id);
            list.RemoveAt(index);
            generalData.topics = list.ToArray();
            // Questions of the removed topic are dropped as well, and both files are rewritten so
            // the topics and questions on disk agree.
            questionsData.questions.RemoveAll(x => x.topicId == id);

            SaveGeneralData(generalData);
            SaveQuestion(LocalDataLoader.questionsData);
        }
    }

}
