// Replacement for the SmartFox client API, written from its callers: log levels (Sfs2X.Logging).

namespace Sfs2X.Logging
{
    public enum LogLevel { DEBUG = 100, INFO = 200, WARN = 300, ERROR = 400 }
}
