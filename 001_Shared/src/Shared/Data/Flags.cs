/*
 * Keeps a persistent list of string flags in flags.xml in the app folder. The list is read once
 * into a static instance and written back in full after each change. Every public method first
 * calls prepare, which loads the file, or starts an empty list when there is no file. All callers
 * share the same in-memory list.
 */
using System.Collections.Generic;
using Shared.ServiceInterfaces;
using Shared.Serializers;
using Shared.FileSystem;
using Xamarin.Forms;

namespace Shared.Data
{
    public class Flags
    {
        /// <summary>
        /// Supplies only the file path; the XML reading and writing come from FileSerializer.
        /// </summary>
        public class Serializer : FileSerializer<Flags>
        {
            protected override string Path
            {
                get
                {
                    IFileSystem fileSystem = DependencyService.Get<IFileSystem>();
                    return fileSystem.Path + "/flags.xml";
                }
            }
        }

        private static Flags flags;
        public List<string> Collection = new List<string>();

        public static void Set(string flag)
        {
            prepare();
            // Checking Has keeps the collection free of duplicates, and adding a flag that is
            // already present causes no write.
            if (!Has(flag))
            {
                flags.Collection.Add (flag);                
                save(flags);
            }
        }

        public static void Remove(string flag)
        {
            prepare();
            // The file is rewritten even when the flag was absent and nothing changed.
            flags.Collection.Remove(flag);
            save(flags);
        }

        public static bool Has(string flag)
        {
            prepare();
            return flags.Collection.Contains(flag);
        }

        public static void Reset()
        {
            prepare();
            flags.Collection.Clear();
            save(flags);
        }

        private static void prepare()
        {
            if (flags == null)
            {
                flags = new Flags.Serializer().Load();
                if (flags == null)
                {
                    flags = new Flags();
                }
            }
        }

        private static void save(Flags flags)
        {
            new Flags.Serializer().Save(flags);
        }
    }
}
