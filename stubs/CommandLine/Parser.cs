// Stands in for CommandLine.Parser and CommandLine.ParserSettings of CommandLineParser 1.9:
// new Parser(settings => settings.HelpWriter = ...) and ParseArguments(args, options), which fills the
// [Option] properties of options and, on --help or a parse error, writes the [HelpOption] method's text
// to HelpWriter and returns false.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CommandLine
{
    public sealed class ParserSettings
    {
        /// <summary>Where the usage text goes when parsing fails or help is asked for; null writes nothing.</summary>
        public TextWriter HelpWriter { get; set; }
    }

    public sealed class Parser
    {
        private readonly ParserSettings m_settings = new ParserSettings();

        public Parser(Action<ParserSettings> configuration)
        {
            configuration(m_settings);
        }

        /// <summary>Parses args into options; false when help was asked for or the arguments are wrong.</summary>
        public bool ParseArguments(string[] args, object options)
        {
            MethodInfo helpMethod = options.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<HelpOptionAttribute>() != null);
            bool helpAsked = helpMethod != null && args.Any(a => a == "--" + helpMethod.GetCustomAttribute<HelpOptionAttribute>().LongName);
            if (!helpAsked && Parse(args, options))
                return true;
            if (helpMethod != null && m_settings.HelpWriter != null)
                m_settings.HelpWriter.Write((string)helpMethod.Invoke(options, null));
            return false;
        }

        private static bool Parse(string[] args, object options)
        {
            var properties = options.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.GetCustomAttribute<OptionAttribute>() != null).ToList();
            foreach (PropertyInfo property in properties)
            {
                object value = property.GetCustomAttribute<OptionAttribute>().DefaultValue;
                if (value != null && !SetValue(property, options, Convert.ToString(value, CultureInfo.InvariantCulture)))
                    return false;
            }

            var seen = new HashSet<PropertyInfo>();
            for (int index = 0; index < args.Length; index++)
            {
                string arg = args[index];
                PropertyInfo property;
                string value = null;
                if (arg.StartsWith("--", StringComparison.Ordinal) && arg.Length > 2)
                {
                    string name = arg.Substring(2);
                    int equals = name.IndexOf('=');
                    if (equals >= 0)
                    {
                        value = name.Substring(equals + 1);
                        name = name.Substring(0, equals);
                    }
                    property = properties.FirstOrDefault(p => p.GetCustomAttribute<OptionAttribute>().LongName == name);
                }
                else if (arg.StartsWith("-", StringComparison.Ordinal) && arg.Length > 1)
                {
                    property = properties.FirstOrDefault(p => p.GetCustomAttribute<OptionAttribute>().ShortName == arg[1]);
                    if (arg.Length > 2)
                        value = arg.Substring(2);
                }
                else
                {
                    return false;
                }

                if (property == null)
                    return false;
                // Every option found here must take a value, either attached or as the next
                // argument, so a bool option given alone makes parsing fail; CommandLineParser 1.9
                // treats a bool option as a switch that needs no value.
                if (value == null)
                {
                    if (index + 1 >= args.Length)
                        return false;
                    value = args[++index];
                }
                if (!SetValue(property, options, value))
                    return false;
                seen.Add(property);
            }

            return properties.All(p => !p.GetCustomAttribute<OptionAttribute>().Required || seen.Contains(p));
        }

        private static bool SetValue(PropertyInfo property, object options, string value)
        {
            if (property.PropertyType == typeof(int))
            {
                int number;
                if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    return false;
                property.SetValue(options, number);
                return true;
            }
            // Properties that are not int get the raw string, so an option on a bool, enum or
            // other type makes PropertyInfo.SetValue throw, where CommandLineParser 1.9 converts
            // the text to the property's type.
            property.SetValue(options, value);
            return true;
        }
    }
}
