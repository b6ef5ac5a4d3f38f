using System.Runtime.CompilerServices;

// PrireNor.WFES (017) reads archived cases through the internal ArchivingSearchFacade
// (CaseAbortReasonService); the tests drive the internal archiving and search services.
[assembly: InternalsVisibleTo("PrireNor.WFES")]
[assembly: InternalsVisibleTo("Prirenor.Archiving.Tests")]
