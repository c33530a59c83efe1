namespace VELVORIO_MyCode
{
}
