using Serilog;
namespace LORRAVIA
{
}
