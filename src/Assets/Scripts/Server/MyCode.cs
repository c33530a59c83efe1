namespace MyCode
{
}
