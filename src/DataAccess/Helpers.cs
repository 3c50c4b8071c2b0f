/*
 * Declares an internal class whose only member is an empty public constructor.
 */
namespace Velvozo.DataAccess
{
    class Helpers
    {
        public Helpers()
        {
        }
    }
}
