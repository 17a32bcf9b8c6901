// Stand-in for Windows COM registration (System.Runtime.InteropServices.RegistrationServices, which throws under
// Mono): within namespace Tut_Updater it takes the place of that class in Regasm.cs, registers nothing and logs.
// Compiled into TutUpdater.exe.
namespace Tut_Updater
{
    using System.Reflection;
    using System.Runtime.InteropServices;

    internal class RegistrationServices
    {
        public bool RegisterAssembly(Assembly assembly, AssemblyRegistrationFlags flags)
        {
            Log.GetInstance().Write2Log("COM registration (stand-in): " + assembly.FullName);
            return true;
        }

        public bool UnregisterAssembly(Assembly assembly)
        {
            Log.GetInstance().Write2Log("COM unregistration (stand-in): " + assembly.FullName);
            return true;
        }
    }
}
