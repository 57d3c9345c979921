/*
 * A single parameterless Paint method that implementing types provide.
 */
namespace SystemHelper
{
    public interface IPaintable
    {
		void Paint();
    }
}
