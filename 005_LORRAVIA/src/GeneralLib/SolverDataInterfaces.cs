namespace GeneralLib
{
}
