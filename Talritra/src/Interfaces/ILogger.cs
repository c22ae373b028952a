/*
 * Logging contract: a message, an exception, or a message with its exception.
 */
namespace Talritra.Interfaces
{
    public interface ILogger
    {
        void Log(string message);
        void Log(System.Exception exception);
        void Log(string message, System.Exception exception);
    }
}
