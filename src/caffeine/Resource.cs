/*
 * Exposes the generated resource ID constants under the Caffeine namespace.
 */
namespace Caffeine
{
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {
    }
}
