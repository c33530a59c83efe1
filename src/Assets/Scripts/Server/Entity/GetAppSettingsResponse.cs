/*
 * Response subtype carrying a GameSettings object in its settings field.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class GetAppSettingsResponse: Response {
		
		public GameSettings settings;
		
	}
}
