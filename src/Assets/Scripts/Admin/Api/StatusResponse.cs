/*
 * Response shapes for admin server calls, with flags carried as strings and exposed as booleans.
 */
using UnityEngine;
using QuizMaker.Server;
namespace QuizMaker.Administrator
{
    public class StatusResponse : Response
    {
        public string successStr;
        public bool Success
        {
            get
            {
                // Only the exact lowercase string "true" counts as success; "True", "1" or null
                // all give false.
                return successStr == "true";
            }
        }
    }
    public class RemoveStatusResponse : StatusResponse
    {
        /// <summary>
        /// The id the server reports as removed; list rows compare it with their own id before
        /// destroying themselves.
        /// </summary>
        public int removedItemId;
    }

    public class GetQuestionsListResponse : Response
    {
        public Question[] questions;
    }

    public class CheckConnectionResponse : Response
    {
        public string statusStr;
        public bool Status
        {
            get
            {
                return statusStr == "true";
            }
        }
    }

    public class SetGameSettingsResponse : Response
    {
        public string successStr;
        public bool Status
        {
            get
            {
                // This reads successStr but exposes it under the name Status.
                return successStr == "true";
            }
        }
    }
}
