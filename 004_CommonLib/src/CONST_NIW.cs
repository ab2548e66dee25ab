namespace CommonLib
{
}
