/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace Obnolin
{
    class BackgroundFinder
    {
        public BackgroundFinder()
        {
        }
    }
}
