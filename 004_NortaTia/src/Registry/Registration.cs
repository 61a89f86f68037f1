/*
 * Checks for a registration key through a native library call, reached via one lazily created
 * shared instance. Any exception from the call, such as the library failing to load, is logged and
 * treated as unregistered.
 */
using System;
using System.Runtime.InteropServices;

namespace NortaTia.Registry
{
    class Registration
    {
        [DllImport("reg_mini_c.dll", EntryPoint = "_detectKey@0", CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        static extern bool detectKey();

        Registration() { }

        public static Registration Reg
        {
            get { return lazySingleton.Value; }
        }

        public bool isRegistered()
        {
            try
            {
                return detectKey();
            }
            catch (Exception error)
            {
                Helpers.Logger.LogError(error);
                return false;
            }
        }

        static readonly Lazy<Registration> lazySingleton = new Lazy<Registration>(() => new Registration());

    }
}
