/*
 * Adds nothing to TmxObject; only the distinct type sets it apart.
 */
namespace Tiled2Unity
{
    public class PolygonObject : TmxObject
    {

    }
}
