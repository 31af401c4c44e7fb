/*
 * Saves and loads one object of type T as XML text in a single file, using XmlSerializer and the
 * platform IFileSystem. Subclasses choose the file by overriding Path; the base path is empty.
 */
using System.IO;
using System.Xml.Serialization;
using Xamarin.Forms;

using Shared.ServiceInterfaces;

namespace Shared.FileSystem
{
    public class FileSerializer<T>
    {
        protected virtual string Path
        {
            get
            {
                return "";
            }
        }

        public virtual void Save(T value)
        {
            IFileSystem fileSystem = DependencyService.Get<IFileSystem>();

            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (StringWriter sw = new StringWriter())
            {
                serializer.Serialize(sw, value);
                // The whole document is built in memory and written in one call, replacing any
                // earlier contents of the file.
                fileSystem.WriteAllText(Path, sw.ToString());
            }
        }

        public virtual T Load()
        {
            IFileSystem fileSystem = DependencyService.Get<IFileSystem>();

            T value = default(T);

            // A missing file gives default(T), which is null for class types. A file that is not
            // valid XML for T makes Deserialize throw InvalidOperationException.
            if (fileSystem.FileExists(Path))
            {
                string text = fileSystem.ReadAllText(Path);

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (StringReader sw = new StringReader(text))
                {
                    value = (T)serializer.Deserialize(sw);
                }
            }

            return value;
        }

        public virtual void Delete()
        {
            IFileSystem fileSystem = DependencyService.Get<IFileSystem>();

            // Checking first turns deleting an absent file into a no-op.
            if (fileSystem.FileExists(Path))
            {
                fileSystem.Delete(Path);
            }
        }
    }
}
