/*
 * Platform contract for saving a stream to a file; openfile's default body does nothing.
 */
#region Using Directives
using System.IO;
#endregion

namespace framewordv2.Service
{
    public interface ISave
    {
        void Save(string filename, string contentType, MemoryStream stream);
        void openfile(string filename, string filePath) { }
    }
}
