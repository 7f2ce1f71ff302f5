using GeneralLib;

namespace LORRAVIA
{
}
