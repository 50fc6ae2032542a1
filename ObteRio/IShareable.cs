/*
 * Declares two ways to share a data stream under a file name and MIME type.
 */
using System.IO;

namespace ObteRio
{
    public interface IShareable
    {
        void OpenShareIntent(Stream data, string filename, string mimetype);
        void OpenShareFile(Stream data, string _filename, string _mimetype, int positionIpadShare);
    }
}
