using LORRAVIA.Serialization;

namespace LORRAVIA
{
}
