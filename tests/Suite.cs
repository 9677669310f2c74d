// WinForms and GDI+ under Mono are not thread-safe: the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
