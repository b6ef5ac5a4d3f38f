using System.Runtime.CompilerServices;

// The tests drive the message box form and the wizard's internal presenter and view, which are internal.
[assembly: InternalsVisibleTo("Vision.Forms.Tests")]
