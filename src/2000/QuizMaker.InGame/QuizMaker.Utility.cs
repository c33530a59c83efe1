namespace QuizMaker.Utility
{
}
