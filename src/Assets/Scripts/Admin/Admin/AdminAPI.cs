/*
 * Sends signed admin requests to the quiz server and hands the parsed replies back through
 * callbacks. Each public method packs its arguments into a flat name/value string array and starts
 * the api_call coroutine on the one live instance. api_call builds a form, adds Date and Order
 * headers plus a hash field, and posts to the configured server URL with the action name appended.
 * It then passes the reply text to parseResponse, which builds a typed response and decides the
 * success flag. Until a component has run Awake, every public method does nothing and its callback
 * is never invoked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuizMaker.Server;
using System;

namespace QuizMaker.Administrator
{
    public class AdminAPI : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake. Coroutines need a live MonoBehaviour to run on, so the static methods
        /// start them on this instance; a later instance replaces an earlier one.
        /// </summary>
        static AdminAPI singleton;

        private void Awake()
        {
            singleton = this;
        }

        /// <summary>
        /// The callback gets false and null when the text is empty or JsonUtility throws. It gets
        /// false and the parsed object when the error id is above zero, and otherwise the transport
        /// success flag with the object. For example, a reply carrying error id 3 is reported as a
        /// failure even if the request itself succeeded, while error id 0 keeps the request's flag.
        /// </summary>
        static void parseResponse<T>(bool success, string json, Callback<T> callback) where T : Response
        {
            bool parsedSuccessfully = false;
            T apiResponse = null;

            if (json.Length > 0)
            {
                try
                {
                    apiResponse = JsonUtility.FromJson<T>(json);
                    parsedSuccessfully = true;
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }

            if (parsedSuccessfully)
            {
                if (apiResponse.error.id > 0)
                {
                    callback(false, apiResponse);
                }
                else
                {
                    callback(success, apiResponse);
                }

            }
            else
            {
                callback(false, null);
            }
        }

        /// <summary>
        /// data holds alternating names and values, so {"questionId","7"} becomes one field
        /// questionId=7. Because of the loop bound, a trailing unpaired element is skipped.
        /// </summary>
        static IEnumerator api_call<T>(string action, string[] data, Callback<T> callback) where T : Response
        {
            if(singleton != null)
            {
                WWWForm form = new WWWForm();

                // With no fields, a placeholder pair is used instead, and the Order header and the
                // hash are then computed over that pair too.
                if (data.Length == 0)
                {
                    data = new string[] { "key", "val" };
                }

                for (int i = 0; i < data.Length - 1; i += 2)
                {
                    form.AddField(data[i], data[i + 1]);
                }

                // The same date string goes into both the Date header and the hash, so the two
                // always derive from one value.
                string date = System.DateTime.Now.ToString();
                var headers = form.headers;
                headers["Date"] = date;
                headers["Order"] = Util.generateOrderString(data);

                form.AddField("hash", Util.generateHash(data, date));

                WWW www = new WWW(
                    AppConfig.Instance.serverUrl + action
                    , form.data, headers);

                yield return www;
                Debug.Log(string.Format("[API-CALL] [{0}] [{1}] [{2}]", action, www.text, www.error));

                // Success here only means the request reported no transport error, and
                // parseResponse may still turn it into a failure. The callback runs before the
                // request object is disposed.
                parseResponse<T>(string.IsNullOrEmpty(www.error), www.text, callback);
                www.Dispose();
            }
        }

        public static void AddQuestion(int topicId, string body, string imageUrl, string[] answersTexts, string[] answersImages, int correctAnswer, Callback<StatusResponse> callback)
        {
            if (singleton != null)
            {
                // Each answer array is sent as one comma-joined field, so {"Yes","No"} becomes
                // "Yes,No", and correctAnswer is sent as its decimal string.
                singleton.StartCoroutine(api_call<StatusResponse>
                    ("add-question", new string[] {
                        "topicId", topicId.ToString(),
                        "body", body,
                        "imageUrl", imageUrl,
                        "correctAnswer", correctAnswer.ToString(),
                        "answersTexts", string.Join(",", answersTexts),
                        "answersImages", string.Join(",", answersImages)
                    }, callback));
            }

        }

        public static void EditQuestion(int questionId, int topicId, string body, string imageUrl, string[] answersTexts, string[] answersImages, int correctAnswer, Callback<StatusResponse> callback)
        {
            if (singleton != null)
            {
                // Sends the same fields as AddQuestion, with questionId placed in front.
                singleton.StartCoroutine(api_call<StatusResponse>
                    ("edit-question", new string[] {
                        "questionId", questionId.ToString(),
                        "topicId", topicId.ToString(),
                        "body", body,
                        "imageUrl", imageUrl,
                        "correctAnswer", correctAnswer.ToString(),
                        "answersTexts", string.Join(",", answersTexts),
                        "answersImages", string.Join(",", answersImages)
                    }, callback));
            }

        }

        public static void RemoveQuestion(int questionId, Callback<RemoveStatusResponse> callback)
        {
            if (singleton != null)
            {
                singleton.StartCoroutine(api_call<RemoveStatusResponse>
                    ("remove-question", new string[] {
                        "questionId", questionId.ToString()
                    }, callback));
            }
        }

        public static void AddTopic(string title, string imageUrl, Callback<StatusResponse> callback)
        {
            if (singleton != null)
            {
                singleton.StartCoroutine(api_call<StatusResponse>
                    ("add-topic", new string[] {
                        "title", title,
                        "imageUrl", imageUrl
                    }, callback));
            }
        }

        public static void EditTopic(int topicId, string name, string imageUrl, Callback<StatusResponse> callback)
        {
            if (singleton != null)
            {
                singleton.StartCoroutine(api_call<StatusResponse>
                    ("edit-topic", new string[] {
                        "topicId", topicId.ToString(),
                        "name",name,
                        "imageUrl", imageUrl
                    }, callback));
            }
        }

        public static void RemoveTopic(int topicId, Callback<RemoveStatusResponse> callback)
        {
            if (singleton != null)
            {
                // The type argument is inferred from the callback, so this call posts remove-topic
                // and expects a RemoveStatusResponse.
                singleton.StartCoroutine(api_call
                    ("remove-topic", new string[] {
                        "topicId", topicId.ToString()
                    }, callback));
            }
        }

        public static void GetQuestionsList(Callback<GetQuestionsListResponse> callback)
        {
            if (singleton != null)
            {
                // An empty array here triggers the placeholder field pair in api_call.
                singleton.StartCoroutine(api_call
                    ("get-questions-list", new string[] {
                    }, callback));
            }
        }

        public static void CheckConnection(Callback<CheckConnectionResponse> callback)
        {
            if (singleton != null)
            {
                singleton.StartCoroutine(api_call
                    ("check-connection", new string[] {
                    }, callback));
            }
        }

        public static void SetGameSettings(int requiredNumberOfTopics, int numberOfQuestionsInGame, Callback<SetGameSettingsResponse> callback)
        {
            if (singleton != null)
            {
                // Called from GameSettingsUI.OnClickSave, but only after both values have parsed
                // as integers.
                singleton.StartCoroutine(api_call<SetGameSettingsResponse>
                    ("set-game-settings", new string[] {
                        "requiredNumberOfTopics", requiredNumberOfTopics.ToString(),
                        "numberOfQuestionsInGame", numberOfQuestionsInGame.ToString()
                    }, callback));
            }
        }


    }

}
