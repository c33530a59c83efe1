/*
 * Four integer counters that round-trip through SimpleJSON: one constructor parses a JSON string,
 * and ExportAsJSON builds a JSONObject with the same keys.
 */
using System;
using SimpleJSON;

namespace QuizMaker {
    [Serializable]
    public class Ranking {
        public int money;
        public int level;
        public int topWin;
        public int request;

        public Ranking() {
        }

        public Ranking(string fromJsonString) {
            // Null or empty text leaves every counter at zero.
            if (!string.IsNullOrEmpty(fromJsonString)) {
                JSONNode val = JSON.Parse(fromJsonString);
                if (val != null) {
                    this.money = val["money"].AsInt;
                    this.level = val["level"].AsInt;
                    this.topWin = val["topWin"].AsInt;
                    this.request = val["request"].AsInt;
                }
            }
        }

        public JSONNode ExportAsJSON() {
            JSONNode jsonNode = new JSONObject();
            // These keys match the ones the string constructor reads, so exported text parses back
            // into the same values.
            jsonNode["money"] = money;
            jsonNode["level"] = level;
            jsonNode["topWin"] = topWin;
            jsonNode["request"] = request;
            return jsonNode;
        }
    }
}
