/*
 * Turns Vase's argument array into option values. Parse walks the arguments once and maps each
 * long name to its one-letter key. It checks that value options have a value and flags have none,
 * and stores every value in a list under its letter. The properties read those lists, so they hold
 * data only after Parse has returned without throwing. At the end, Parse makes each -a value a
 * full path in InFile and hands any name that fails to the callback instead of stopping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Vector.DaVinci.Vase
{
    /// <summary>
    /// Parses Vase's command line: an option's value follows a short option (-a x) or a long one after '=' (--arxml=x).
    /// </summary>
    internal sealed class VaseCmdLineParser
    {
        private static readonly Dictionary<string, string> ShortOptionOfLong = new Dictionary<string, string>
        {
            { "arxml", "a" }, { "uservar", "u" }, { "searchpath", "s" }, { "postfix", "p" }, { "python", "y" },
            { "logverbosity", "l" }, { "define", "d" }, { "help", "h" }, { "verbose", "v" }
        };

        /// <summary>
        /// One letter per option that needs a value. The check is a substring test, which works
        /// because every stored key is a single letter.
        /// </summary>
        private const string OptionsWithValue = "auspyld";
        /// <summary>
        /// Only -a, -s and -d may repeat, so a second -y or --python throws.
        /// </summary>
        private const string OptionsAllowedMoreThanOnce = "asd";

        private readonly string[] args;
        private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();

        /// <summary>
        /// Creates the parser for the given arguments.
        /// </summary>
        public VaseCmdLineParser(string[] args)
        {
            this.args = args;
            // A set, so a file given twice, even once relative and once as a full path, is kept
            // once.
            InFile = new HashSet<string>();
        }

        /// <summary>
        /// The full paths of the ARXML files.
        /// </summary>
        public ICollection<string> InFile { get; private set; }

        public bool HelpDefined { get { return values.ContainsKey("h"); } }

        public bool VerboseDefined { get { return values.ContainsKey("v"); } }

        public bool UserVarFileDefined { get { return values.ContainsKey("u"); } }

        public string UserVarFile { get { return Values("u").FirstOrDefault(); } }

        public bool LogVerbosityDefined { get { return values.ContainsKey("l"); } }

        public string LogVerbosity { get { return Values("l").FirstOrDefault(); } }

        public bool PostfixDefined { get { return values.ContainsKey("p"); } }

        public string Postfix { get { return Values("p").FirstOrDefault(); } }

        public IEnumerable<string> Define { get { return Values("d"); } }

        public IEnumerable<string> SearchPath { get { return Values("s"); } }

        public IEnumerable<string> ScriptFiles()
        {
            return Values("y");
        }

        /// <summary>
        /// Parses the arguments; throws on a wrong command line. A file name that cannot be made a full path
        /// goes to <paramref name="reportProblem"/>.
        /// </summary>
        public void Parse(Action<string, Exception> reportProblem)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string option;
                string value = null;
                if (args[i].StartsWith("--"))
                {
                    // Splits at the first '=' only. --define=A#B=C gives the value A#B=C, and
                    // --arxml without '=' gives null, which the value check then rejects.
                    var nameAndValue = args[i].Substring(2).Split(new[] { '=' }, 2);
                    if (!ShortOptionOfLong.TryGetValue(nameAndValue[0], out option))
                    {
                        throw new ArgumentException("Unknown option " + args[i]);
                    }
                    value = nameAndValue.Length == 2 ? nameAndValue[1] : null;
                }
                else if (args[i].Length == 2 && args[i][0] == '-' && ShortOptionOfLong.ContainsValue(args[i].Substring(1)))
                {
                    option = args[i].Substring(1);
                    // The next argument is taken as the value whatever it looks like, so -d -v
                    // gives -d the value -v. At the end of the list the value stays null.
                    if (OptionsWithValue.Contains(option) && i + 1 < args.Length)
                    {
                        value = args[++i];
                    }
                }
                else
                {
                    throw new ArgumentException("Unexpected argument " + args[i]);
                }

                // Throws when a value option lacks a value or a flag has one, as with --help=yes.
                if (OptionsWithValue.Contains(option) != (value != null))
                {
                    throw new ArgumentException("Wrong value for option " + args[i]);
                }
                if (values.ContainsKey(option) && !OptionsAllowedMoreThanOnce.Contains(option))
                {
                    throw new ArgumentException("Option given twice: " + args[i]);
                }
                if (!values.ContainsKey(option))
                {
                    values.Add(option, new List<string>());
                }
                // Flags store null, so their Defined properties test only for the key.
                values[option].Add(value);
            }

            // Runs only once every argument has passed the checks. GetFullPath resolves relative
            // names against the current directory.
            foreach (var name in Values("a"))
            {
                try
                {
                    InFile.Add(Path.GetFullPath(name));
                }
                catch (Exception e)
                {
                    reportProblem(name, e);
                }
            }
        }

        private List<string> Values(string option)
        {
            List<string> list;
            // An absent option yields a fresh empty list. FirstOrDefault then gives null, and
            // Define or SearchPath enumerate nothing.
            return values.TryGetValue(option, out list) ? list : new List<string>();
        }
    }
}
