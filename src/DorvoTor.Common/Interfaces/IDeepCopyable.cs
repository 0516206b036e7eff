/*
 * Contract for types that can produce an independent full copy of themselves.
 */
namespace DorvoTor.Common.Interfaces;

public interface IDeepCopyable<T>
{
    T DeepCopy();
}
