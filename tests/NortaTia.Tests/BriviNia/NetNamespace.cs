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

        private int _plugs;

        /// <summary>
        /// Makes a local network in this namespace: a bridge holding this host's address (CIDR form).
        /// </summary>
        public void AddLan(string address)
        {
            Ip("-n " + Name + " link add lan0 type bridge");
            Ip("-n " + Name + " addr add " + address + " brd + dev lan0");
            Ip("-n " + Name + " link set lan0 up");
        }

        /// <summary>
        /// Plugs another namespace into this one's local network by a veth pair; its end gets the address.
        /// </summary>
        public void Plug(NetNamespace host, string address)
        {
            string port = "lanp" + ++_plugs;
            Ip("-n " + Name + " link add " + port + " type veth peer name eth0 netns " + host.Name);
            Ip("-n " + Name + " link set " + port + " master lan0 up");
            Ip("-n " + host.Name + " addr add " + address + " brd + dev eth0");
            Ip("-n " + host.Name + " link set eth0 up");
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
