/*
 * File bytes and name posted by UploaFile; the bytes are sent as base64.
 */
namespace eGuardScanner.Model.BDO
{
    public class FileUploadBDO
    {
        public byte[] fileStream { get; set; }
        public string fileName { get; set; }
    }
}
