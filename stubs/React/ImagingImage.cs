// Stand-in for the framework's ACL.Imaging.Image: a picture (only named by the program, never used).
namespace ACL.Imaging;

public class Image { }
