/*
 * An empty logger interface; Create returns a new Logger on each call.
 */
namespace Quanefen.Pastel.Common.Logging
{
    public interface ILogger
    {
    }

    public class Logger : ILogger
    {
        public static ILogger Create()
        {
            return new Logger();
        }
    }
}
