using System;
using System.Collections;
using System.Collections.Specialized;

namespace DalvaLor.Misc.Utilities
{
	/// <summary>
	/// Class representing command line switches and positional parameters
	/// </summary>
	public class CommandLine
	{
		public enum ArgType
		{
			Switch,
			OptionalSwitchArg,
			MandatorySwitchArg,
			OptionalPosArg,
			MandatoryPosArg,
			ConsumingPositional
		}

		string switchChars;

		string[] args;
		string progName;

		string defaultSwitchChars = "-/";

		// Switch characters which expect an argument
		string withArgs = "";

		StringDictionary argVals = null;
		StringDictionary descriptions = new StringDictionary();	
		Hashtable switches = new Hashtable();
		Hashtable types = new Hashtable();
		StringCollection positionalSymbolics = new StringCollection();
		bool remainingAreOptional = false;

		string symbolicExpectingArg = "";
		bool nextIsArg = false;

		bool haveConsumingPositional = false;
		string consumingPositional = "";
		StringCollection consumedPositionals = new StringCollection();

		/// <summary>
		/// Empty constructor for command line, using .Net framework information
		/// </summary>
		public CommandLine()
		{
			// GetCommandLineArgs puts the program path at index 0, so it becomes the program name
			// and parsing starts at index 1.
			Init(System.Environment.GetCommandLineArgs()[0], System.Environment.GetCommandLineArgs(), 1, defaultSwitchChars);
		}

		/// <summary>
		/// Constructor for command line using supplied strings and switch characters
		/// </summary>
		public CommandLine(string progName, string[] args, string switchChars)
		{
			Init(progName, args, 0, switchChars);
		}

		/// <summary>
		/// Constructor for command line using supplied strings and default switch characters
		/// </summary>
		public CommandLine(string progName, string[] args)
		{
			Init(progName, args, 0, defaultSwitchChars);
		}

		public void Init(string progName, string[] iArgs, int firstArg, string iSwitchChars)
		{
			this.progName = progName;
			// Copies only the entries from firstArg onward, so args never holds the program name
			// when firstArg is 1.
			args = new string[iArgs.Length-firstArg];
			for (int a=firstArg; a<iArgs.Length; a++)
				args[a-firstArg] = iArgs[a];

			switchChars = iSwitchChars;
		}

		/// <summary>
		/// Returns true if the argument has been set
		/// </summary>
		/// <param name="symbolic">switch character for the argument</param>
		/// <returns></returns>
		public bool IsSet(string symbolic)
		{
			EnsureParsed();
			if (!types.ContainsKey(symbolic))
				throw new ApplicationException("Unrecognised argument symbolic referenced in code");

			return argVals.ContainsKey(symbolic);
		}

	
		/// <summary>
		/// Return the value of an argument.
		/// </summary>
		/// <param name="symbolic">switch character for the argument</param>
		/// <returns></returns>
		public string GetArg(string symbolic)
		{
			EnsureParsed();
			if (!types.ContainsKey(symbolic))
				throw new ApplicationException("Unrecognised argument symbolic referenced in code");

			if (!argVals.ContainsKey(symbolic))
				return null;

			return argVals[symbolic];
		}

		/// <summary>
		/// Set up a description of how to parse the command line
		/// </summary>
		/// <param name="swtch">Character to use for this argument</param>
		/// <param name="type">Switch or mandatory argument (positional or with switch)</param>
		/// <param name="symbolic">Symbolic of the argument</param>
		/// <param name="description">Description to display when displaying syntax help</param>
		public void Describe(char swtch, ArgType type, string symbolic, string description)
		{
			// Describe rejects a reused symbolic, but Positional and ConsumingPositional overwrite
			// an existing description silently.
			if (descriptions.ContainsKey(symbolic))
				throw new ApplicationException("CommandLine passed same symbolic argument twice: " + symbolic);

			descriptions[symbolic] = description;
			switches[symbolic] = swtch;
			types[symbolic] = type;
			// Every non-Switch type is recorded as value-taking by its character, so a character
			// shared with a plain switch makes both expect a value.
			if (type!=ArgType.Switch)
				withArgs += swtch;
		}

		/// <summary>
		/// Declare a positional argument
		/// </summary>
		/// <param name="symbolic"></param>
		/// <param name="description"></param>
		public void Positional(string symbolic, string description)
		{
			if (haveConsumingPositional)
				throw new ApplicationException("No more arguments can follow a consuming positional");

			positionalSymbolics.Add(symbolic);
			descriptions[symbolic] = description;
			// Optionality is fixed at declaration, so RemainingAreOptional affects only
			// positionals declared after it.
			types[symbolic] = remainingAreOptional ? ArgType.OptionalPosArg : ArgType.MandatoryPosArg;
		}

		/// <summary>
		/// A positional which soaks up all remaining positionals
		/// </summary>
		public void ConsumingPositional(string symbolic, string description)
		{
			if (haveConsumingPositional)
				throw new ApplicationException("No more arguments can follow a consuming positional");
			haveConsumingPositional = true;
			consumingPositional = symbolic;
			descriptions[symbolic] = description;
			types[symbolic] = ArgType.ConsumingPositional;
		}

		/// <summary>
		/// Returns a list of all positional arguments soaked up by the consuming positional.
		/// Should be used after parsing has been completed.
		/// </summary>
		public StringCollection ConsumedPositionals
		{
			get
			{
				return consumedPositionals;
			}
		}

		/// <summary>
		/// Declares all subsequent positionals to be optional.
		/// </summary>
		public void RemainingAreOptional()
		{
			remainingAreOptional = true;
		}

		/// <summary>
		/// Parses the argument list, if it hasn't already been parsed
		/// </summary>
		protected void EnsureParsed()
		{
			// Parsing runs once; a null argVals is the only sign it has not yet happened.
			if (argVals==null)
			{
				argVals = new StringDictionary();

				symbolicExpectingArg = "";
				nextIsArg = false;

				int pos = 0;
				for (int a=0; a<args.Length; a++)
				{
					// The argument after a value-taking switch is stored as that switch's value
					// even if it starts with a switch character.
					if (nextIsArg)
					{
						argVals[symbolicExpectingArg] = args[a];
						nextIsArg = false;
						continue;
					}

					string arg = args[a];
					// An empty string argument has no first character and throws here before any
					// switch or positional check.
					if (switchChars.IndexOf(arg[0])>=0)
						HandleSwitches(arg);
					else if (pos < positionalSymbolics.Count)
					{
						// Positionals are filled in declaration order; extra ones go to the
						// consuming positional if declared, otherwise usage help is shown.
						argVals[positionalSymbolics[pos++]] = args[a];
						nextIsArg = false;
					}
					else if (haveConsumingPositional)
					{
						consumedPositionals.Add(args[a]);
					}
					else
						Syntax("Unrecognised positional parameter(s)");
				}

				// A value-taking switch as the very last argument has nothing left to consume.
				if (nextIsArg)
					Syntax("Switch "+(char)switches[symbolicExpectingArg]+" expects an argument");

				// Mandatory switch arguments and mandatory positionals must both be given.
				foreach (string symbolic in types.Keys)
				{
					if ((ArgType)types[symbolic] != ArgType.MandatorySwitchArg && (ArgType)types[symbolic] != ArgType.MandatoryPosArg)
						continue;
					if (!argVals.ContainsKey(symbolic))
						Syntax("Missing mandatory argument: "+symbolic);
				}
			}
		}

		/// <summary>
		/// Find symbolic
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		protected string Symbolic(char c)
		{
			// Linear search over all switches; returns the first symbolic mapped to c, or null if
			// none.
			foreach (string symbolic in switches.Keys)
			{
				if ((char)switches[symbolic] == c)
					return symbolic;
			}
			return null;
		}

		protected void HandleSwitches(string arg)
		{
			// A lone switch character such as "-" has no second character and throws here;
			// "--name" looks up the full symbolic rather than a character.
			if (arg[1] == '-')
			{
				string sym = arg.Substring(2);
				if (!types.ContainsKey(sym))
					throw new ApplicationException("Unrecognised symbolic argument: "+sym);
				// A long-form switch is always treated as last in its clause, so it may take a
				// value from the next argument.
				HandleSwitch(sym, true);
				return;
			}

			// Each character after the switch character is a separate switch, so "-ab" sets both a
			// and b.
			for (int a=1; a<arg.Length; a++)
			{
				string symbolic = Symbolic(arg[a]);
				if (symbolic==null)
					Syntax("Unrecognised switch: "+arg[a]);

				// Only the final switch in a group may take a value; HandleSwitch rejects an
				// earlier one.
				HandleSwitch(symbolic, a==arg.Length-1);
			}
		}

		protected void HandleSwitch(string symbolic, bool lastSwitchInClause)
		{
			char swtch = (char)switches[symbolic];

			if (withArgs.IndexOf(swtch) >= 0)
			{
				if (!lastSwitchInClause)
					throw new ApplicationException("Switch "+swtch+" expects an argument, but was not last in its group");
				
				nextIsArg = true;
				symbolicExpectingArg = symbolic;
			}
			else
			{
				nextIsArg = false;
				// A plain switch is stored with an empty value so IsSet reports it while GetArg
				// returns "".
				argVals[symbolic] = "";
			}
		}

		/// <summary>
		/// Always ends by throwing, so callers of Syntax never continue after bad input.
		/// </summary>
		public void Syntax(string message)
		{
			Console.WriteLine(message);

			string switches = "";
			string reqSwitches = "";
			string optSwitches = "";
			string positionals = "";
			string optPositionals = "";
			string consumingPositionals = "";
			string expSwitches = "";
			string expReqSwitches = "";
			string expOptSwitches = "";
			string expPositionals = "";
			string expOptPositionals = "";
			string expConsumingPositionals = "";
			
			// Entries come out in hashtable order, so usage help order is not the declaration
			// order. The types table keeps each symbolic's case, which the descriptions lose.
			foreach (string symbolic in types.Keys)
			{
				ArgType type = (ArgType)types[symbolic];
				switch (type)
				{
					case ArgType.MandatorySwitchArg: 
					case ArgType.OptionalSwitchArg:
						if (type==ArgType.MandatorySwitchArg)
						{
							reqSwitches += " -"+(char)this.switches[symbolic]+" <"+symbolic+">";
							expReqSwitches += " -"+(char)this.switches[symbolic]+" <"+symbolic+">: "+descriptions[symbolic]+"\n";
						}
						else
						{
							optSwitches += " -"+(char)this.switches[symbolic]+" <"+symbolic+">";
							expOptSwitches += " -"+(char)this.switches[symbolic]+" <"+symbolic+">: "+descriptions[symbolic]+"\n";
						}
						break;
				
					case ArgType.MandatoryPosArg:
						positionals += " <"+symbolic+">";
						expPositionals += " <"+symbolic+">: "+descriptions[symbolic]+"\n";
						break;

					case ArgType.OptionalPosArg:
						optPositionals += " <"+symbolic+">";
						expOptPositionals += " <"+symbolic+">: "+descriptions[symbolic]+"\n";
						break;

					case ArgType.Switch:
						switches += (char)this.switches[symbolic];
						expSwitches += " -"+(char)this.switches[symbolic]+", --"+symbolic+": "+descriptions[symbolic]+"\n";
						break;

					case ArgType.ConsumingPositional:
						consumingPositionals += " [<"+symbolic+"> ...]";
						expConsumingPositionals += symbolic+": "+descriptions[symbolic]+"\n";
						break;
				}
			}
			if (optSwitches != "")
				optSwitches = " ["+optSwitches.Trim()+"]";
			if (switches != "")
				switches = " -"+switches.Trim();
			if (optPositionals != "")
				optPositionals = " ["+optPositionals.Trim()+"]";

			// The first line is the one-line usage; the lines after it list each argument with its
			// description.
			string syntax = string.Format("Syntax: {0}{1}{2}{3}{4}{5}{6}\n{7}{8}{9}{10}{11}{12}",
				progName, switches, reqSwitches, optSwitches, positionals, optPositionals, consumingPositionals,
				expSwitches, expReqSwitches, expOptSwitches, expPositionals, expOptPositionals, expConsumingPositionals);
			
			Console.WriteLine(syntax);
			throw new ApplicationException("Bad syntax");
		}
	}
}
