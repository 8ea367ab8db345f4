/*
 * An immutable pair of two values, with equality and hashing based on both components through
 * their default equality comparers.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair(T0 first, T1 second)
    {
        this.first = first;
        this.second = second;
    }

    public T0 First()
    {
        return first;
    }

    public T1 Second()
    {
        return second;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // A null argument, or a Pair with different type arguments, makes the cast give null and
        // the result false.
        Pair<T0, T1> pair = obj as Pair<T0, T1>;
        if (pair == null)
        {
            return false;
        }
        if (!EqualityComparer<T0>.Default.Equals(first, pair.first))
        {
            return false;
        }
        return EqualityComparer<T1>.Default.Equals(second, pair.second);
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Combines both component hashes with fixed multiplier arithmetic, so pairs that are
        // Equals give the same hash; int overflow wraps in the default unchecked context.
        int num = (2111813481 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295;
        return num + EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        object[] array = new object[2];
        array[0] = first?.ToString();
        array[1] = second?.ToString();
        return string.Format(null, "", array);
    }
}
