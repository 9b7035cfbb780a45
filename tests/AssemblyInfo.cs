// One test at a time: the UI tests draw text through fontconfig, which is not safe from several threads,
// and the device tests share the process-wide DeviceManager.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
