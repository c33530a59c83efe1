namespace QuizMaker.UI
{
}
