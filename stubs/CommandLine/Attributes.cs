// Stands in for the option attributes of CommandLineParser 1.9 (CommandLine.OptionAttribute and
// CommandLine.HelpOptionAttribute), written from the members 003's CommandLineOptions uses.
using System;

namespace CommandLine
{
    /// <summary>Marks a property as an option with a short name and a long name.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OptionAttribute : Attribute
    {
        public OptionAttribute(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public char ShortName { get; private set; }

        public string LongName { get; private set; }

        /// <summary>Value given to the property before parsing.</summary>
        public object DefaultValue { get; set; }

        /// <summary>The option must appear on the command line.</summary>
        public bool Required { get; set; }

        public string HelpText { get; set; }
    }

    /// <summary>Marks the method returning the usage text; "--help" calls it.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class HelpOptionAttribute : Attribute
    {
        public HelpOptionAttribute()
        {
            LongName = "help";
        }

        public string LongName { get; private set; }
    }
}
