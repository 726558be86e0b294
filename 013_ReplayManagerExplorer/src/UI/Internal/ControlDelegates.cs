/*
 * Path-check callback type and the drive and path controls of an expose mount point, which accept
 * verify and create callbacks.
 */
namespace ReplayManagerExplorer.UI.Internal
{
	public delegate bool CheckMountPoint(string path);

	public interface IExposeMountPointControls
	{
		DevExpress.XtraEditors.ComboBoxEdit DriveBox { get; }
		DevExpress.XtraEditors.RadioGroup DriveGroup { get; }
		DevExpress.XtraEditors.ButtonEdit PathEdit { get; }
		void SetVerifyMountPointCallback(CheckMountPoint callback);
		void SetCreateMountPointCallback(CheckMountPoint callback);
	}
}
