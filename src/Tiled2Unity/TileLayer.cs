/*
 * Adds nothing to Layer; only the type differs, inheriting Offset.
 */
namespace Tiled2Unity
{
    public class TileLayer : Layer
    {

    }
}
