// Lets the tests unlock Guide.IsTrialMode; nothing else may.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
