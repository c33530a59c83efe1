// Stand-in for the game's quiz server (battle mode and admin tool): not a rebuild, only what the client's calls
// need. In memory, seeded from data.json (settings, topics, questions and, if given, users); on 127.0.0.1 only.
// Form posts in (the URL path is the action), JSON out in the shape the client's Response classes parse,
// with "error" {id 0} on success and id > 0 on errors.
// Also serves the two fixed files the game fetches (currentversion.json, the more-games list) as they are, and a
// blank PNG for any .png path. A raw HTTP/1.1 reader on a TcpListener: HttpListener routes by the Host header, and
// the WWW stand-in sends the mapped hosts' names (config.example...), which a 127.0.0.1 prefix turns away.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    class Topic
    {
        public int id;
        public string name;
        public string imageUrl;
        public int followersNumber;
        public int minimumVersion;
        public string language;
    }

    class Answer
    {
        public int id;
        public string body;
        public string imageUrl;
    }

    class Question
    {
        public int id;
        public int difficulty;
        public int topicId;
        public string body;
        public string imageUrl;
        public string songUrl;
        public Answer[] answers;
        public int correctAnswer;
    }

    class GameSettings
    {
        public int requiredNumberOfTopics;
        public int numberOfQuestionsInGame;
    }

    class AnswerInfo
    {
        public int question_id;
        public int answer_id;
    }

    class Data
    {
        public GameSettings settings;
        public List<Topic> topics;
        public List<Question> questions;
        public List<User> users;
    }

    class User
    {
        public string id, username, passwordHash, fbID, displayname, token;
        public int coins, correctAnswers;
        public List<int> topics = new List<int>();
        public Dictionary<int, int> topicScores = new Dictionary<int, int>();
    }

    class Player
    {
        public User user;
        public bool ready;
        public DateTime lastSeen;
        public List<AnswerInfo> answers = new List<AnswerInfo>();
    }

    class Game
    {
        public string id;
        public Topic topic;
        public List<Question> questions;
        public Player[] players;
        public bool finished;
        public DateTime lastAction;
    }

    // A player searching for an opponent on a topic; game is set when another player took it.
    class Request
    {
        public string id;
        public User user;
        public int topic;
        public DateTime created, lastUpdate;
        public Game game;
    }

    class ApiError : Exception
    {
        public int Id;

        public ApiError(int id, string message) : base(message)
        {
            Id = id;
        }
    }

    public class QuizServer
    {
        public const int NewUserCoins = 100;
        public const int VideoCoins = 20;
        public const int Bet = 40;

        // A player who has made no call for this long is gone: the opponent sees a lost connection, and a search
        // is no longer matched. Real time: the two games' clocks run independently.
        public TimeSpan ConnectionTimeout { get; set; } = TimeSpan.FromSeconds(60);

        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        readonly string folder;
        readonly Data data;
        readonly List<User> users;
        readonly List<Game> games = new List<Game>();
        readonly Dictionary<string, Request> requests = new Dictionary<string, Request>();
        readonly object gate = new object();
        int requestCount;
        TcpListener listener;

        public QuizServer(string dataFile)
        {
            folder = Path.GetDirectoryName(Path.GetFullPath(dataFile));
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), Json);
            users = data.users ?? new List<User>();
        }

        /// <summary>The port listened on (the one chosen by the system when Start was given 0).</summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            TcpListener current = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = current.AcceptTcpClient();
                        ThreadPool.QueueUserWorkItem(_ => Serve(client));
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        #region HTTP

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();
                    BufferedStream input = new BufferedStream(stream);
                    StringBuilder head = new StringBuilder();
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                    {
                        int b = input.ReadByte();
                        if (b < 0 || head.Length > 65536)
                        {
                            return;
                        }
                        head.Append((char)b);
                    }
                    string[] lines = head.ToString().Split("\r\n");
                    string[] requestLine = lines[0].Split(' ');
                    int length = 0;
                    foreach (string line in lines.Skip(1))
                    {
                        int colon = line.IndexOf(':');
                        string name = colon > 0 ? line.Substring(0, colon).Trim().ToLowerInvariant() : "";
                        string value = colon > 0 ? line.Substring(colon + 1).Trim() : "";
                        if (name == "content-length")
                        {
                            length = int.Parse(value);
                        }
                    }
                    byte[] body = new byte[length];
                    input.ReadExactly(body, 0, length);

                    string path = Uri.UnescapeDataString(requestLine[1].Split('?')[0]).TrimStart('/');
                    int status = 200;
                    string type = "application/json; charset=utf-8";
                    byte[] content;
                    if (path == "games/battlequiz/configs/currentversion.json")
                    {
                        content = File.ReadAllBytes(Path.Combine(folder, "currentversion.json"));
                    }
                    else if (path == "moregames/moregames.php")
                    {
                        content = File.ReadAllBytes(Path.Combine(folder, "moregames.json"));
                    }
                    else if (path.EndsWith(".png"))
                    {
                        type = "image/png";
                        content = BlankPng;
                    }
                    else
                    {
                        object response = Call(path, ParseForm(Encoding.UTF8.GetString(body)));
                        if (response == null)
                        {
                            status = 404;
                            response = Error(404, "Unknown action: " + path);
                        }
                        content = JsonSerializer.SerializeToUtf8Bytes(response, Json);
                    }
                    string reply = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                        status, status == 200 ? "OK" : "Not Found", type, content.Length);
                    stream.Write(Encoding.ASCII.GetBytes(reply));
                    stream.Write(content);
                }
                catch (IOException)
                {
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Bad request: " + e.Message);
                }
            }
        }

        static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : "";
            }
            return form;
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        #endregion

        #region Responses

        static Dictionary<string, object> Ok(params object[] fields)
        {
            Dictionary<string, object> response = new Dictionary<string, object>();
            for (int i = 0; i < fields.Length - 1; i += 2)
            {
                response[(string)fields[i]] = fields[i + 1];
            }
            response["error"] = new { id = 0, message = "" };
            return response;
        }

        static Dictionary<string, object> Error(int id, string message)
        {
            return new Dictionary<string, object> { { "error", new { id = id, message = message } } };
        }

        static string Bool(bool value)
        {
            return value ? "true" : "false";
        }

        static long Unix(DateTime time)
        {
            return new DateTimeOffset(time).ToUnixTimeSeconds();
        }

        object Profile(User u)
        {
            return new
            {
                topics = u.topics,
                correctAnswers = u.correctAnswers,
                coins = u.coins,
                id = u.id,
                username = u.username,
                displayname = u.displayname,
                fbID = u.fbID ?? "",
                level = u.correctAnswers / 10 + 1,
                money = 0,
                statistic = new { totalGames = 0, correctAnswers = 0, incorrectAnswers = 0, totalQuestions = 0, totalMillionaires = 0, bestGame = 0 }
            };
        }

        // The players with a score in the topic, best first.
        List<User> Leaderboard(int topic)
        {
            return users.Where(u => u.topicScores.ContainsKey(topic)).OrderByDescending(u => u.topicScores[topic]).ThenBy(u => int.Parse(u.id)).ToList();
        }

        int Place(User u, int topic)
        {
            return Leaderboard(topic).IndexOf(u) + 1;
        }

        // The correct answers of the first n questions, one per question.
        static List<AnswerInfo> CorrectAnswers(Game g, int n)
        {
            return g.questions.Take(n).Select(q => new AnswerInfo { question_id = q.id, answer_id = q.correctAnswer }).ToList();
        }

        static int Score(Game g, Player p, int n)
        {
            return p.answers.Take(n).Where((a, i) => a.answer_id == g.questions[i].correctAnswer).Count();
        }

        object GameInfo(Game g, int me)
        {
            User mine = g.players[me].user;
            User other = g.players[1 - me].user;
            return new
            {
                id = g.id,
                questions = g.questions,
                topic = g.topic,
                me = Profile(mine),
                opponent = Profile(other),
                opponentPlace = Place(other, g.topic.id),
                myPlace = Place(mine, g.topic.id)
            };
        }

        // A player's side of a game as the client reads it, over the first n questions.
        object Result(Game g, Player p, int n)
        {
            return new { playerObject = Profile(p.user), gameInfo = new { score = Score(g, p, n), correctAnswers = CorrectAnswers(g, n), answers = p.answers.Take(n).ToList() } };
        }

        object History(Game g)
        {
            Func<Player, object> player = p => new
            {
                id = p.user.id,
                time = Unix(p.lastSeen),
                resourcesAreReady = p.ready,
                score = Score(g, p, g.questions.Count),
                correctAnswers = CorrectAnswers(g, g.questions.Count),
                answers = p.answers
            };
            return new { _id = g.id, id = g.id, timeOfLastAction = Unix(g.lastAction), questions = g.questions, topic = g.topic, player1 = player(g.players[0]), player2 = player(g.players[1]) };
        }

        #endregion

        #region Fields

        static string Field(Dictionary<string, string> f, string name)
        {
            string value;
            if (!f.TryGetValue(name, out value))
            {
                throw new ApiError(4, "Missing field: " + name);
            }
            return value;
        }

        static int Int(Dictionary<string, string> f, string name)
        {
            int value;
            if (!int.TryParse(Field(f, name), out value))
            {
                throw new ApiError(4, "Not a number: " + name);
            }
            return value;
        }

        User Auth(Dictionary<string, string> f)
        {
            string token = Field(f, "token");
            User u = users.Find(x => x.token == token);
            if (u == null)
            {
                throw new ApiError(1, "Invalid token");
            }
            return u;
        }

        User PlayerById(Dictionary<string, string> f)
        {
            string id = Field(f, "player_id");
            User u = users.Find(x => x.id == id);
            if (u == null)
            {
                throw new ApiError(5, "Unknown player");
            }
            return u;
        }

        Topic TopicById(int id)
        {
            Topic t = data.topics.Find(x => x.id == id);
            if (t == null)
            {
                throw new ApiError(6, "Unknown topic");
            }
            return t;
        }

        Question QuestionById(int id)
        {
            Question q = data.questions.Find(x => x.id == id);
            if (q == null)
            {
                throw new ApiError(8, "Unknown question");
            }
            return q;
        }

        // The caller's game and its two players: index 0 the caller, 1 the opponent.
        Player[] GamePlayers(Dictionary<string, string> f, out Game game)
        {
            User u = Auth(f);
            string id = Field(f, "game_id");
            game = games.Find(x => x.id == id);
            if (game == null || game.players.All(p => p.user != u))
            {
                throw new ApiError(7, "Unknown game");
            }
            Player me = game.players.First(p => p.user == u);
            me.lastSeen = DateTime.UtcNow;
            return new Player[] { me, game.players.First(p => p != me) };
        }

        User NewUser(string username, string displayname)
        {
            User u = new User { id = (users.Count + 1).ToString(), username = username, displayname = displayname, coins = NewUserCoins, token = Guid.NewGuid().ToString("N") };
            users.Add(u);
            return u;
        }

        #endregion

        // Answers one action; null for an unknown one.
        object Call(string action, Dictionary<string, string> f)
        {
            lock (gate)
            {
                try
                {
                    if (action.StartsWith("wait-both-players"))
                    {
                        return WaitBothPlayers(f);
                    }
                    switch (action)
                    {
                        case "signin": return SignIn(f);
                        case "signup": return SignUp(f);
                        case "facebook-connect": return FacebookConnect(f);
                        case "get-user-profile": return Ok("userProfile", Profile(Auth(f)));
                        case "get-user-info": return Ok("profile", Profile(PlayerById(f)));
                        case "update-coins": PlayerById(f).coins += VideoCoins; return Ok();
                        case "get-general-data": return Ok("data", new { topics = data.topics, settings = data.settings });
                        case "follow-topics": return Follow(f, true);
                        case "unfollow-topics": return Follow(f, false);
                        case "get-questions-count-by-topic": return QuestionsCount(f);
                        case "get-place-in-topic": return PlaceInTopic(f);
                        case "get-leaderboard-by-topic": return LeaderboardByTopic(f);
                        case "get-app-settings": return Ok("settings", data.settings);
                        case "find-game": return FindGame(f);
                        case "wait-for-another-player": return WaitForAnotherPlayer(f);
                        case "answer": return Record(f, Int(f, "answer_id"));
                        case "skip-question": return Record(f, -1);
                        case "connection-update": return ConnectionUpdate(f);
                        case "get-game-histories": return GameHistories(f);
                        case "get-game-request": return GameRequests(f);
                        case "add-question": return SaveQuestion(f, new Question());
                        case "edit-question": return SaveQuestion(f, QuestionById(Int(f, "questionId")));
                        case "remove-question": return RemoveQuestion(f);
                        case "add-topic": return SaveTopic(new Topic { language = "" }, Field(f, "title"), Field(f, "imageUrl"));
                        case "edit-topic": return SaveTopic(TopicById(Int(f, "topicId")), Field(f, "name"), Field(f, "imageUrl"));
                        case "remove-topic": return RemoveTopic(f);
                        case "get-questions-list": return Ok("questions", data.questions);
                        case "check-connection": return Ok("statusStr", "true");
                        case "set-game-settings": return SetGameSettings(f);
                        default: return null;
                    }
                }
                catch (ApiError e)
                {
                    return Error(e.Id, e.Message);
                }
            }
        }

        #region Users and topics

        object SignIn(Dictionary<string, string> f)
        {
            string username = Field(f, "username");
            string hash = Field(f, "password_hash");
            User u = users.Find(x => x.passwordHash != null && x.username == username);
            if (u == null || u.passwordHash != hash)
            {
                throw new ApiError(2, "Wrong username or password");
            }
            return Ok("token", u.token);
        }

        object SignUp(Dictionary<string, string> f)
        {
            string username = Field(f, "username");
            string hash = Field(f, "password_hash");
            if (username.Length == 0 || hash.Length == 0)
            {
                throw new ApiError(4, "Username and password are required");
            }
            if (users.Any(x => x.passwordHash != null && x.username == username))
            {
                throw new ApiError(3, "User already exists");
            }
            User u = NewUser(username, username);
            u.passwordHash = hash;
            return Ok("token", u.token);
        }

        object FacebookConnect(Dictionary<string, string> f)
        {
            string fbID = Field(f, "fbID");
            if (fbID.Length == 0)
            {
                throw new ApiError(4, "Missing field: fbID");
            }
            User u = users.Find(x => x.fbID == fbID);
            if (u == null)
            {
                u = NewUser(Field(f, "email"), Field(f, "displayname"));
                u.fbID = fbID;
            }
            return Ok("token", u.token);
        }

        object Follow(Dictionary<string, string> f, bool follow)
        {
            User u = Auth(f);
            foreach (string id in Field(f, "ids").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                int topicId;
                Topic t = TopicById(int.TryParse(id, out topicId) ? topicId : -1);
                if (follow && !u.topics.Contains(t.id))
                {
                    u.topics.Add(t.id);
                    t.followersNumber++;
                }
                else if (!follow && u.topics.Remove(t.id))
                {
                    t.followersNumber--;
                }
            }
            return Ok("topics", u.topics);
        }

        object QuestionsCount(Dictionary<string, string> f)
        {
            Topic t = TopicById(Int(f, "topic"));
            return Ok("questionsNumber", data.questions.Count(q => q.topicId == t.id), "topicID", t.id);
        }

        object PlaceInTopic(Dictionary<string, string> f)
        {
            User u = Auth(f);
            Topic t = TopicById(Int(f, "topic"));
            int place = Place(u, t.id);
            return Ok("place", place > 0 ? place.ToString() : "-", "topicID", t.id);
        }

        object LeaderboardByTopic(Dictionary<string, string> f)
        {
            Topic t = TopicById(Int(f, "topic"));
            var rows = Leaderboard(t.id).Take(10).Select(u => new { player = u.id, topic = t.id, score = u.topicScores[t.id], playerObject = Profile(u) });
            return Ok("leaderboard", rows.ToList(), "topic", t.id);
        }

        #endregion

        #region Battles

        // The first call searches; the searching player calls again until the game is there. A call takes another
        // player's search on the topic only if that search was polled since the caller began searching, so a search
        // the client stopped (it tells the server nothing) is never taken. Both get status "ready" and the game.
        object FindGame(Dictionary<string, string> f)
        {
            User u = Auth(f);
            Topic topic = TopicById(Int(f, "topic"));
            DateTime now = DateTime.UtcNow;
            Request mine;
            requests.TryGetValue(u.id, out mine);
            if (mine != null && mine.game != null)
            {
                requests.Remove(u.id);
                if (mine.topic == topic.id && now - mine.game.players[1].lastSeen < ConnectionTimeout)
                {
                    mine.game.players[0].lastSeen = now;
                    return Ok("status", "ready", "game", GameInfo(mine.game, 0));
                }
                mine = null;
            }
            if (mine == null || mine.topic != topic.id)
            {
                mine = new Request { id = "r" + (++requestCount), user = u, topic = topic.id, created = now };
                requests[u.id] = mine;
            }
            mine.lastUpdate = now;
            Request open = requests.Values.FirstOrDefault(r => r.game == null && r.topic == topic.id && r.user != u
                && r.lastUpdate > mine.created && now - r.lastUpdate < ConnectionTimeout);
            if (open != null)
            {
                List<Question> pool = data.questions.Where(q => q.topicId == topic.id).ToList();
                if (pool.Count == 0)
                {
                    throw new ApiError(8, "No questions in this topic");
                }
                int count = Math.Min(data.settings.numberOfQuestionsInGame, pool.Count);
                int start = games.Count(x => x.topic.id == topic.id) * count;
                Game g = new Game
                {
                    id = "g" + (games.Count + 1),
                    topic = topic,
                    questions = Enumerable.Range(start, count).Select(i => pool[i % pool.Count]).ToList(),
                    players = new Player[] { new Player { user = open.user, lastSeen = open.lastUpdate }, new Player { user = u, lastSeen = now } },
                    lastAction = now
                };
                games.Add(g);
                open.game = g;
                requests.Remove(u.id);
                return Ok("status", "ready", "game", GameInfo(g, 1));
            }
            return Ok("status", "searching");
        }

        object WaitForAnotherPlayer(Dictionary<string, string> f)
        {
            Game g;
            Player[] p = GamePlayers(f, out g);
            p[0].ready = true;
            return Ok("readyString", Bool(p[1].ready));
        }

        // An answer (or a skip, answer -1) to the caller's current question; the game ends when both have
        // answered every question: the winner takes the bet from the loser.
        object Record(Dictionary<string, string> f, int answerId)
        {
            Game g;
            Player[] p = GamePlayers(f, out g);
            int questionId = Int(f, "question_id");
            Player me = p[0];
            if (me.answers.Any(a => a.question_id == questionId))
            {
                return Ok("successString", "true");
            }
            if (me.answers.Count >= g.questions.Count || g.questions[me.answers.Count].id != questionId)
            {
                throw new ApiError(9, "Not the current question");
            }
            me.answers.Add(new AnswerInfo { question_id = questionId, answer_id = answerId });
            g.lastAction = DateTime.UtcNow;
            if (g.players.All(x => x.answers.Count == g.questions.Count))
            {
                g.finished = true;
                int[] scores = g.players.Select(x => Score(g, x, g.questions.Count)).ToArray();
                for (int i = 0; i < 2; i++)
                {
                    User u = g.players[i].user;
                    u.correctAnswers += scores[i];
                    u.topicScores[g.topic.id] = u.topicScores.GetValueOrDefault(g.topic.id) + scores[i];
                    if (scores[i] > scores[1 - i])
                    {
                        u.coins += Bet;
                    }
                    else if (scores[i] < scores[1 - i])
                    {
                        u.coins = Math.Max(0, u.coins - Bet);
                    }
                }
            }
            return Ok("successString", "true");
        }

        // Ready when the opponent has answered as many questions as the caller; both sides over those questions.
        object WaitBothPlayers(Dictionary<string, string> f)
        {
            Game g;
            Player[] p = GamePlayers(f, out g);
            int n = p[0].answers.Count;
            bool ready = n > 0 && p[1].answers.Count >= n;
            return Ok("info", new { readyString = Bool(ready), me = Result(g, p[0], n), opponent = Result(g, p[1], n) });
        }

        object ConnectionUpdate(Dictionary<string, string> f)
        {
            Game g;
            Player[] p = GamePlayers(f, out g);
            int questionId = Int(f, "question_id");
            AnswerInfo answer = p[1].answers.Find(a => a.question_id == questionId) ?? new AnswerInfo { question_id = -1, answer_id = -1 };
            bool connected = g.finished || DateTime.UtcNow - p[1].lastSeen < ConnectionTimeout;
            return Ok("info", new { opponentReadyString = Bool(p[1].ready), opponentConnectedString = Bool(connected), opponentAnswerInfo = answer });
        }

        object GameHistories(Dictionary<string, string> f)
        {
            User u = PlayerById(f);
            IEnumerable<Game> mine = games.Where(g => g.finished && g.players.Any(p => p.user == u)).OrderByDescending(g => g.lastAction);
            return Ok("games", mine.Skip(Int(f, "skip")).Take(Int(f, "limit")).Select(History).ToList());
        }

        object GameRequests(Dictionary<string, string> f)
        {
            User u = PlayerById(f);
            DateTime now = DateTime.UtcNow;
            var open = requests.Values.Where(r => r.game == null && r.user != u && now - r.lastUpdate < ConnectionTimeout)
                .Select(r => new { _id = r.id, player_id = r.user.id, topic = r.topic, last_update = Unix(r.lastUpdate) });
            return Ok("game_requests", open.ToList());
        }

        #endregion

        #region Admin

        object SaveQuestion(Dictionary<string, string> f, Question q)
        {
            q.topicId = TopicById(Int(f, "topicId")).id;
            q.body = Field(f, "body");
            q.imageUrl = Field(f, "imageUrl");
            q.correctAnswer = Int(f, "correctAnswer");
            string[] texts = Field(f, "answersTexts").Split(',');
            string[] images = Field(f, "answersImages").Split(',');
            q.answers = texts.Select((text, i) => new Answer { id = i, body = text, imageUrl = i < images.Length ? images[i] : "" }).ToArray();
            if (q.id == 0)
            {
                q.id = data.questions.Select(x => x.id).DefaultIfEmpty(0).Max() + 1;
                q.songUrl = "";
                data.questions.Add(q);
            }
            return Ok("successStr", "true");
        }

        object RemoveQuestion(Dictionary<string, string> f)
        {
            Question q = QuestionById(Int(f, "questionId"));
            data.questions.Remove(q);
            return Ok("successStr", "true", "removedItemId", q.id);
        }

        object SaveTopic(Topic t, string name, string imageUrl)
        {
            t.name = name;
            t.imageUrl = imageUrl;
            if (t.id == 0)
            {
                t.id = data.topics.Select(x => x.id).DefaultIfEmpty(0).Max() + 1;
                data.topics.Add(t);
            }
            return Ok("successStr", "true");
        }

        // The topic goes with its questions and its followers' follows.
        object RemoveTopic(Dictionary<string, string> f)
        {
            Topic t = TopicById(Int(f, "topicId"));
            data.topics.Remove(t);
            data.questions.RemoveAll(q => q.topicId == t.id);
            users.ForEach(u => u.topics.Remove(t.id));
            return Ok("successStr", "true", "removedItemId", t.id);
        }

        object SetGameSettings(Dictionary<string, string> f)
        {
            data.settings.requiredNumberOfTopics = Int(f, "requiredNumberOfTopics");
            data.settings.numberOfQuestionsInGame = Int(f, "numberOfQuestionsInGame");
            return Ok("successStr", "true");
        }

        #endregion
    }
}
