using LORRAVIA.IO;
using System.Threading.Tasks;

namespace LORRAVIA.AppActions
{
    /// <summary>
    /// Serializes and afterwards deserializes an arbitrary data object to/from a file.
    /// </summary>
    public struct BackupFile<T> where T:class
    {
        readonly string _path;
        public BackupFile(string path) => _path = path;

        /// <summary>
        /// Writes a data object to the file.
        /// </summary>
        /// <returns>A task which completes when the data object has been written.</returns>
        public async Task BackupAsync(T data, bool allowOverwrite = true)
        {
            // With allowOverwrite false, the write uses the WriteNew mode instead of overwriting
            // or creating.
            var file = new FileHandle(_path, allowOverwrite ? IOType.OverwriteOrCreateNew : IOType.WriteNew);
            try
            {
                await FileIO.WriteJsonFileAsync(file, data).Continue();
            }
            finally { file.Dispose(); }
        }

        /// <summary>
        /// Restores a data object from a file.
        /// </summary>
        /// <returns>A task which returns the restored data object.</returns>
        public async ValueTask<T> RestoreAsync()
        {
            var file = new FileHandle(_path, IOType.Read);
            try
            {
                return await FileIO.ReadJsonFileAsync<T>(file).Continue();
            }
            finally { file.Dispose(); }
        }
    }
}
