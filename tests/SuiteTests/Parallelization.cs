using Xunit;

// The test collections run one after another. Run side by side, their first uses of the same
// assemblies (Windows Forms and the parts' programs in one collection while another starts its
// stand-in processes) now and then end the Mono 6.8 test host with a SIGSEGV in the runtime's
// native code (monoeg_g_str_hash on a thread-pool worker), which dotnet test reports as
// "Test Run Aborted".
[assembly: CollectionBehavior(DisableTestParallelization = true)]
