using System.Windows;
using System.Windows.Media.Animation;

namespace LORRAVIA
{
}
