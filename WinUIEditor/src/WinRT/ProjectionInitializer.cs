/*
 * Registers this assembly with the WinRT runtime support through a module initializer, which runs
 * once when the module is initialized.
 */
using System.Runtime.CompilerServices;
using WinRT;

namespace WinRT
{
    static class ProjectionInitializer
    {
        [ModuleInitializer]
        public static void InitalizeProjection()
        {
            ComWrappersSupport.RegisterProjectionAssembly(typeof(ProjectionInitializer).Assembly);
        }
    }
}
