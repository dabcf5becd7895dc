// Stand-in for the bitmap helper Java plug-in under its other package (com.torvitor.test_bitmap.texture),
// the one LocalFileSearch names: the same class as com.example.test_bitmap.texture.
#pragma warning disable CS8981 // the Java class name is lower case
namespace com.torvitor.test_bitmap
{
    public class texture : global::com.example.test_bitmap.texture
    {
    }
}
