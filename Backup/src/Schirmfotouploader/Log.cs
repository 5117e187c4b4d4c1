using log4net;

namespace Schirmfotouploader
{
    /// <summary>
    /// The program's log; null until App sets it up at start.
    /// </summary>
    public static class Log
    {
        public static ILog Logger;
    }
}
