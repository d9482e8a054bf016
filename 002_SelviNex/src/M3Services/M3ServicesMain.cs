/*
 * Entry point that hands one M3Services instance to the Windows service runtime.
 */
using System.ServiceProcess;

namespace SelviNex.M3Services
{
    static class M3ServicesMain
    {
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new M3Services() });
        }
    }
}
