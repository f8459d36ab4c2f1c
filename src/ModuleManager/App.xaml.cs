using ShadowStream.LogHelper;
using System.Windows;
using ShadowStream;

namespace ModuleManager
{
    public partial class App : Application
    {
    }
}
