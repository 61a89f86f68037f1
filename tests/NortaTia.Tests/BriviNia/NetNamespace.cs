using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace NortaTia.Tests.BriviNia
{
    /// <summary>
    /// A network namespace made with `ip netns` for a test, so a meter search can broadcast without reaching a real
    /// network. Code runs inside it on a thread of its own (Linux keeps the network namespace per thread).
    /// </summary>
    internal sealed class NetNamespace : IDisposable
    {
        private const int CloneNewNet = 0x40000000;

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int setns(int fd, int nstype);

        public string Name { get; }

        private NetNamespace(string name)
        {
            Name = name;
        }

        public static NetNamespace Create(string role)
        {
            var ns = new NetNamespace("nt-" + role + "-" + Process.GetCurrentProcess().Id);
            Ip("netns add " + ns.Name);
            Ip("-n " + ns.Name + " link set lo up");
            return ns;
        }

        /// <summary>
        /// Joins two namespaces by a veth pair, giving each end its address (CIDR form).
        /// </summary>
        public static void Link(NetNamespace a, string addressA, NetNamespace b, string addressB)
        {
            string endA = "va" + Process.GetCurrentProcess().Id % 100000, endB = "vb" + Process.GetCurrentProcess().Id % 100000;
            Ip("-n " + a.Name + " link add " + endA + " type veth peer name " + endB + " netns " + b.Name);
            Ip("-n " + a.Name + " addr add " + addressA + " dev " + endA);
            Ip("-n " + b.Name + " addr add " + addressB + " dev " + endB);
            Ip("-n " + a.Name + " link set " + endA + " up");
            Ip("-n " + b.Name + " link set " + endB + " up");
        }

        /// <summary>
        /// Runs the function on a new thread inside this namespace and returns its result.
        /// </summary>
        public T Run<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    int fd = open("/var/run/netns/" + Name, 0);
                    if (fd < 0 || setns(fd, CloneNewNet) != 0)
                    {
                        throw new InvalidOperationException("cannot enter network namespace " + Name + ": errno " + Marshal.GetLastWin32Error());
                    }
                    close(fd);
                    result = function();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw new AggregateException(error);
            }
            return result;
        }

        /// <summary>
        /// Starts a program inside this namespace, its standard output redirected.
        /// </summary>
        public Process Start(string file, string arguments)
        {
            return Process.Start(new ProcessStartInfo("ip", "netns exec " + Name + " " + file + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
        }

        public void Dispose()
        {
            Ip("netns del " + Name);
        }

        private static void Ip(string arguments)
        {
            using (Process ip = Process.Start(new ProcessStartInfo("ip", arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string error = ip.StandardError.ReadToEnd();
                ip.WaitForExit();
                if (ip.ExitCode != 0)
                {
                    throw new InvalidOperationException("ip " + arguments + ": " + error);
                }
            }
        }
    }
}
