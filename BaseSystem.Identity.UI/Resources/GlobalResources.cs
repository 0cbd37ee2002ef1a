/*
 * Declares an empty internal class with no members.
 */
namespace BaseSystem.Identity.UI.Resources
{
    internal class GlobalResources
    {

    }
}
