// Stand-in for a snapshot camera (a device): one "camera" per image file named in the setting "cameras"
// (paths separated by ',' or ';'); a snapshot is that file's bytes as they are at the moment it is taken.
using Settings = ACL.UI.Manager.Application;

namespace ACL.Net;

public class SnapshotCamera
{
	public string Path { get; }
	public string Name => System.IO.Path.GetFileName( Path );

	public SnapshotCamera( string path ) => Path = System.IO.Path.GetFullPath( path );

	/// <summary>The cameras of the current "cameras" setting (none when it is unset).</summary>
	public static SnapshotCamera[] List => ( Settings.ArgumentOrSetting( "cameras" ) ?? "" )
		.Split( new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries )
		.Select( p => new SnapshotCamera( p ) ).ToArray();

	/// <summary>Reads the image file now and hands its bytes to <paramref name="onPhoto"/>.</summary>
	public void TakeSnapshot( Action<byte[]> onPhoto ) => onPhoto( File.ReadAllBytes( Path ) );
}
