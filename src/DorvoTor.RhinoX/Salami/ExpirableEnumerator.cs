/*
 * Wraps an enumerator and records in IsExpired the first time MoveNext reports the end, so other
 * code can tell an exhausted enumerator from a live one.
 */
using System.Collections.Generic;

namespace DorvoTor.RhinoX.Salami
{
    public class ExpirableEnumerator<T> : IEnumerator<T>
    {
        readonly IEnumerator<T> enumerator;
        public bool IsExpired { get; internal set; }

        public ExpirableEnumerator(IEnumerator<T> enumerator)
        {
            this.enumerator = enumerator;
            this.IsExpired = false;
        }

        public T Current => enumerator.Current;

        object System.Collections.IEnumerator.Current => ((System.Collections.IEnumerator)enumerator).Current;

        public void Dispose()
        {
            enumerator.Dispose();
        }

        public bool MoveNext()
        {
            var answer = enumerator.MoveNext();
            if (!answer)
            {
                IsExpired = true;
            }
            return answer;
        }

        public void Reset()
        {
            // Rewinds the inner enumerator but leaves IsExpired as it was.
            enumerator.Reset();
        }


    }
}
