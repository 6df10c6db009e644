using System.Collections.Generic;

/// <summary>
/// Object to save process command arguments
/// </summary>
public class ArgumentMap {
   private readonly Dictionary<string, List<string>> arguments = new Dictionary<string, List<string>>();

   /// <summary>
   /// Get value of command argument without command
   /// </summary>
   /// <returns>Value of argument</returns>
   public string GetUnnamedValue() {
      // The unnamed list is never empty once the key exists, so index 0 is always there; returns
      // null when there are no unnamed values.
      return HasKey(string.Empty) ? arguments[string.Empty][0] : null;
   }

   /// <summary>
   /// Get value of command argument
   /// </summary>
   /// <param name="command">Command</param>
   /// <returns>Value of argument</returns>
   public string GetFirstValue(string command) {
      // Returns only the first of any repeated values, or null if the command never appeared.
      return HasKey(command) ? arguments[command][0] : null;
   }

   /// <summary>
   /// Get values of command argument
   /// </summary>
   /// <param name="command">Command</param>
   /// <returns>Values</returns>
   public string[] GetAllValues(string command) {
      // Returns a new array each call, so changes to it do not reach the map; returns null, not an
      // empty array, when the command is absent.
      return HasKey(command) ? arguments[command].ToArray() : null;
   }

   /// <summary>
   /// Get whether there is a argument without command
   /// </summary>
   /// <returns>Whether there is a argument without command</returns>
   public bool HasUnnamed() {
      return arguments.ContainsKey(string.Empty);
   }

   /// <summary>
   /// Get whether there is a argument
   /// </summary>
   /// <param name="command">Command</param>
   /// <returns>Whether there is a argument</returns>
   public bool HasKey(string command) {
      return arguments.ContainsKey(command);
   }

   public override string ToString() {
      return string.Format(StringTable.jau(20705), arguments);
   }

   /// <summary>
   /// Repeats of a command add values in order instead of replacing earlier ones.
   /// </summary>
   internal void Add2(string command, string value) {
      if (arguments.ContainsKey(command)) arguments[command].Add(value);
      else arguments[command] = new List<string> { value };
   }
}

/// <summary>
/// Support for application command argument processing
/// </summary>
public static class ArgumentParser {
   /// <summary>
   /// Process application command arguments
   /// </summary>
   /// <param name="validCommands">Valid commands</param>
   /// <param name="processCmdArgs">Process command arguments from Windows</param>
   /// <returns>Command arguments</returns>
   public static ArgumentMap Parse(Dictionary<string, bool> validCommands, string[] processCmdArgs) {
      ArgumentMap result = new ArgumentMap();
      // Starts at 1 because element 0 is taken to be the program itself and is never stored.
      for (int i = 1; i < processCmdArgs.Length; i++) {
         string arg = processCmdArgs[i];
         if (arg.Equals(StringTable.jau(20720))) result.Add2(string.Empty, arg);
         else if (arg.StartsWith(StringTable.jau(20720), System.StringComparison.InvariantCulture)) {
            string command = arg.Substring(1);
            // A prefixed word that is not a known command is kept as an unnamed value, prefix
            // included.
            if (!validCommands.ContainsKey(command)) result.Add2(string.Empty, arg);
            else if (!validCommands[command]) result.Add2(command, StringTable.jau(20726));
            else {
               // A command that expects a value but comes last gets an empty string instead of
               // failing.
               string t = i + 1 == processCmdArgs.Length ? string.Empty : processCmdArgs[i + 1];
               result.Add2(command, t);
               // Skips the value just used so it is not also parsed as an argument.
               i++;
            }
         } else result.Add2(string.Empty, arg);
      }
      return result;
   }
}
