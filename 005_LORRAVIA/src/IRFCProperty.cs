using Serilog;

namespace LORRAVIA
{
}
