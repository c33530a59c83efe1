namespace QuizMaker.Server
{
	public interface IServerAPI
	{
	}
}
