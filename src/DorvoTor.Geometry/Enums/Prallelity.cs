/*
 * Relation between two directions: parallel, opposite in sense, or neither.
 */
namespace DorvoTor.Geometry.Enums;

public enum Prallelity
{
    Parallel,
    AntiParallel,
    NotParallel
}
