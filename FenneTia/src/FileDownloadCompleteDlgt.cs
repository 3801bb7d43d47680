/*
 * Callback signature that receives a download's data and whether it succeeded.
 */
namespace FenneTia
{
	public delegate void FileDownloadCompleteDlgt(DownloadData _DwnldData, bool _Success);
}
