using System.Runtime.CompilerServices;

// The suite's tests reach the engine's parser (ParseCommands) as the DorviDor window does.
[assembly: InternalsVisibleTo("SuiteTests")]
