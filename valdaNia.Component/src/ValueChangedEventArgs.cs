/*
 * Carries the data of a value-change event in six mutable fields, each exposed through a plain
 * get/set method pair with no validation.
 */
using System;

/// <summary>
/// Every field starts null and stays null until its setter is called, and getters never substitute
/// a default.
/// </summary>
public sealed class ValueChangedEventArgs : EventArgs {

    private SessionState session;

    private ItemDescriptor primaryItem;

    private ItemDescriptor secondaryItem;

    private string label;

    private object payload;

    private string tag;

    public SessionState GetSession() {
        return session;
    }

    public void SetSession(SessionState value) {
        session = value;
    }

    public ItemDescriptor GetPrimaryItem() {
        return primaryItem;
    }

    public void SetPrimaryItem(ItemDescriptor value) {
        primaryItem = value;
    }

    public ItemDescriptor GetSecondaryItem() {
        return secondaryItem;
    }

    public void SetSecondaryItem(ItemDescriptor value) {
        secondaryItem = value;
    }

    public string GetLabel() {
        return label;
    }

    public void SetLabel(string value) {
        label = value;
    }

    public object GetPayload() {
        return payload;
    }

    /// <summary>
    /// Stored as object with no type check, so readers must cast to whatever type was put here.
    /// </summary>
    public void SetPayload(object value) {
        payload = value;
    }

    public string GetTag() {
        return tag;
    }

    public void SetTag(string value) {
        tag = value;
    }
}
