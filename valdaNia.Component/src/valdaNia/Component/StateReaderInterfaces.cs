// The interfaces that Iterators.ValueIterator (WebBrwHelper.cs) implements. They are missing from the
// tree; their members are the ones that class implements, under the same (obfuscated) names.

internal interface IChangeNotifier
{
    void __nbbb47bd0f8df041fcef8bad3();
}

internal interface IStateReader
{
    bool IsReady();

    object GetCurrentValue();

    void __n5d6469865e9daca5285c7612();
}

internal interface ITypedStateReader<T> : IStateReader, IChangeNotifier
{
    new T GetCurrentValue();
}

internal interface IStateProvider
{
    IStateReader GetStateReader();
}

internal interface ITypedStateProvider<T> : IStateProvider
{
    new ITypedStateReader<T> GetStateReader();
}
