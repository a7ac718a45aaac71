/// <summary>
/// Namespace of the star map constants; the files that import it use nothing from it yet.
/// </summary>
namespace StarmapsConstants
{
}
