// Stand-in for the Mad Level Manager asset-store package (Mad Pixel Machine): only its namespace, which
// some scripts name in their using lines.
namespace MadLevelManager
{
}
