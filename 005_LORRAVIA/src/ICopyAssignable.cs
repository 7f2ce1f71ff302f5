namespace LORRAVIA
{
}
