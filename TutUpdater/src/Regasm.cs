/*
 * Registers or unregisters a .NET assembly for COM through RegistrationServices, much like the
 * regasm tool. Both public methods first load the file through prepareAssembly and only then call
 * the matching private step. Every failure is logged and returned as false rather than thrown.
 */
namespace Tut_Updater
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;

    internal class Regasm
    {
        public bool Register(string dllPath)
        {
            Assembly assembly;
            return (prepareAssembly(dllPath, out assembly) && this.register(assembly));
        }

        private bool prepareAssembly(string filePath, out Assembly assembly)
        {
            assembly = null;
            string fullPath = "";
            try
            {
                // Relative paths resolve against the current working directory. Invalid paths land
                // in the catch.
                fullPath = System.IO.Path.GetFullPath(filePath);
            }
            catch (Exception exception)
            {
                Log.GetInstance().Write2Log("Error during Path.GetFullPath(" + filePath + "), ex= " + exception.Message);
                return false;
            }
            try
            {
                // Loading from a byte array does not keep the file open, so the DLL on disk is not
                // locked by this load.
                assembly = Assembly.Load(File.ReadAllBytes(fullPath));
                Log.GetInstance().Write2Log("Assembly loaded. ");
            }
            catch (Exception exception)
            {
                Log.GetInstance().Write2Log("Error during Assembly.LoadFile(" + fullPath + "), ex= " + exception.Message);
                return false;
            }
            return true;
        }

        private bool register(Assembly assembly)
        {
            RegistrationServices services = new RegistrationServices();
            try
            {
                // RegisterAssembly returns false when the assembly has no types eligible for COM
                // registration, and that is treated as failure. With the None flag no codebase
                // entry is written.
                if (!services.RegisterAssembly(assembly, AssemblyRegistrationFlags.None))
                {
                    Log.GetInstance().Write2Log("Can't register assembly.");
                    return false;
                }
            }
            catch (Exception exception)
            {
                exception.WriteDetails2Log();
                return false;
            }
            Log.GetInstance().Write2Log("Assembly registered. ");
            return true;
        }

        public bool Unregister(string dllPath)
        {
            Assembly assembly;
            return (this.prepareAssembly(dllPath, out assembly) && this.unregister(assembly));
        }

        private bool unregister(Assembly assembly)
        {
            RegistrationServices services = new RegistrationServices();
            try
            {
                // A false result from UnregisterAssembly means no types were unregistered, and
                // that is treated as failure just as in register.
                if (!services.UnregisterAssembly(assembly))
                {
                    Log.GetInstance().Write2Log("Can't unregister assembly.");
                    return false;
                }
            }
            catch (Exception exception)
            {
                exception.WriteDetails2Log();
                return false;
            }
            Log.GetInstance().Write2Log("Assembly unregistered. ");
            return true;
        }
    }
}
