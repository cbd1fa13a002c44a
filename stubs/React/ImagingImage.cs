// Stand-in for the framework's ACL.Imaging.Image: a picture's bytes.
namespace ACL.Imaging;

public class Image
{
	public byte[] Bytes;
}
