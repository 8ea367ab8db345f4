/*
 * Wraps the MSHTML COM document model in a small node hierarchy for XPath-style navigation. The
 * abstract HtmlNode holds a parent link and default moves that return null, and its subclasses
 * report their XPath node type and step through sibling or attribute collections by index. A move
 * changes the node in place when the next item is of the same kind. When a text node's sibling is
 * an element, the move returns a new HtmlElementNode instead, so callers should Clone before
 * moving if they still need the old position. Separately, StringTable looks up strings by integer
 * id from an embedded resource, decrypts each record with StringCipher, and caches the interned
 * result until its fixed entry count is reached.
 */
using mshtml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.XPath;

/// <summary>
/// A text node located by its index inside its parent's child collection. A null siblings
/// collection, as set by the first constructor, makes both sideways moves return null.
/// </summary>
internal sealed class HtmlTextNode : HtmlNode
{
    private IHTMLDOMTextNode textNode;

    private IHTMLDOMChildrenCollection siblings;

    private int index;

    public HtmlTextNode(IHTMLDOMTextNode textNode)
    {
        this.textNode = textNode;
        this.siblings = null;
        this.index = 0;
    }

    public HtmlTextNode(HtmlNode parent, IHTMLDOMTextNode textNode, IHTMLDOMChildrenCollection siblings, int index) : base(parent)
    {
        this.textNode = textNode;
        this.siblings = siblings;
        this.index = index;
    }

    /// <summary>
    /// The copy shares the same COM objects, but index and textNode are its own fields, so moving
    /// the copy leaves this node where it was.
    /// </summary>
    public HtmlTextNode(HtmlTextNode other) : base(other.GetParent())
    {
        this.textNode = other.textNode;
        this.siblings = other.siblings;
        this.index = other.index;
    }

    public override HtmlNode Clone()
    {
        return new HtmlTextNode(this);
    }

    public override XPathNodeType GetNodeType()
    {
        return XPathNodeType.Text;
    }

    public override HtmlNode MoveToNext()
    {
        // Stops at the last child, since length - 1 is the final valid index. With three siblings
        // and index 2, the move returns null instead of reading past the end.
        if (this.siblings != null && this.index != this.siblings.length - 1)
        {
            this.index++;

            return this.ResolveSibling();
        }

        return null;
    }

    public override HtmlNode MoveToPrevious()
    {
        if (this.siblings != null && this.index != 0)
        {
            this.index--;

            return this.ResolveSibling();
        }

        return null;
    }

    /// <summary>
    /// Two text positions match only when both are text nodes at the same index under parents that
    /// report the same position. The wrapped COM objects themselves are not compared.
    /// </summary>
    public override bool IsSamePosition(HtmlNode other)
    {
        HtmlTextNode node = other as HtmlTextNode;

        if (node == null)
        {
            return false;
        }

        if (this.index != node.index)
        {
            return false;
        }

        return this.GetParent().IsSamePosition(other.GetParent());
    }

    public override string GetValue()
    {
        return this.textNode.data;
    }

    public override void SetValue(string value)
    {
        this.textNode.data = value;
    }

    /// <summary>
    /// Reads the sibling at the current index. An element becomes a new HtmlElementNode with the
    /// same parent and collection. Anything else is cast to a text node and this instance is
    /// reused, so the caller's own object moves.
    /// </summary>
    private HtmlNode ResolveSibling()
    {
        object item = this.siblings.item(this.index);

        IHTMLElement element = item as IHTMLElement;

        if (element != null)
        {
            return new HtmlElementNode(this.GetParent(), element, this.siblings, this.index);
        }

        this.textNode = (IHTMLDOMTextNode) item;

        return this;
    }

    public override object GetUnderlyingObject()
    {
        return this.textNode;
    }
}

internal sealed class HtmlDocumentNode : HtmlNode
{
    private IHTMLDocument3 document;

    public HtmlDocumentNode(IHTMLDocument3 document)
    {
        this.document = document;
    }

    public HtmlDocumentNode(HtmlDocumentNode other)
    {
        this.document = other.document;
    }

    public override HtmlNode Clone()
    {
        return new HtmlDocumentNode(this);
    }

    public override XPathNodeType GetNodeType()
    {
        return XPathNodeType.Root;
    }

    /// <summary>
    /// The root's only child is the document element, created with no sibling collection and index
    /// 0.
    /// </summary>
    public override HtmlNode MoveToFirstChild()
    {
        return new HtmlElementNode(this, this.document.documentElement, null, 0);
    }

    public override bool IsSamePosition(HtmlNode other)
    {
        HtmlDocumentNode node = other as HtmlDocumentNode;

        // For interface-typed operands, == compares references to the COM wrappers.
        return node != null ? this.document == node.document : false;
    }

    public override object GetUnderlyingObject()
    {
        return this.document;
    }
}

/// <summary>
/// An attribute located by its index in an element's attribute collection. MoveToNextAttribute
/// advances that index in place.
/// </summary>
internal sealed class HtmlAttributeNode : HtmlNode
{
    private IHTMLDOMAttribute attribute;

    private IHTMLAttributeCollection attributes;

    private int index;

    public HtmlAttributeNode(HtmlNode parent, IHTMLDOMAttribute attribute, IHTMLAttributeCollection attributes, int index) : base(parent)
    {
        this.attribute = attribute;
        this.attributes = attributes;
        this.index = index;
    }

    public HtmlAttributeNode(HtmlAttributeNode other) : base(other.GetParent())
    {
        this.attribute = other.attribute;
        this.attributes = other.attributes;
        this.index = other.index;
    }

    public override HtmlNode Clone()
    {
        return new HtmlAttributeNode(this);
    }

    public override XPathNodeType GetNodeType()
    {
        return XPathNodeType.Attribute;
    }

    public override string GetName()
    {
        return this.attribute.nodeName;
    }

    public override HtmlNode MoveToNextAttribute()
    {
        // The check uses index + 1, so with 4 attributes index 3 is the last one reached and the
        // following call returns null.
        if (this.index + 1 >= this.attributes.length)
        {
            return null;
        }

        this.index++;

        // item takes its index by ref as an object, so the int is first boxed into a local.
        object position = this.index;

        this.attribute = (IHTMLDOMAttribute) this.attributes.item(ref position);

        return this;
    }

    public override bool IsSamePosition(HtmlNode other)
    {
        HtmlAttributeNode node = other as HtmlAttributeNode;

        if (node == null)
        {
            return false;
        }

        if (this.index != node.index)
        {
            return false;
        }

        return this.GetParent().IsSamePosition(other.GetParent());
    }

    public override string GetValue()
    {
        // nodeValue is a variant, so it is converted to a string. Convert.ToString gives an empty
        // string for null.
        return Convert.ToString(this.attribute.nodeValue);
    }

    public override void SetValue(string value)
    {
        this.attribute.nodeValue = value;
    }

    public override object GetUnderlyingObject()
    {
        return this.attribute;
    }
}

/// <summary>
/// Returns the string for an id from an embedded resource of encrypted records. The reader opens on
/// first use, each decoded string is cached, and all access before the table is full is locked on
/// the cache.
/// </summary>
internal static class StringTable
{
    private static BinaryReader reader;

    private static byte[] sharedKey;

    private static short keyLength;

    private static bool returnIds;

    private static byte[] publicKeyToken;

    private static bool fullyLoaded;

    /// <summary>
    /// The capacity equals the entry count checked after each insert. Reaching that count marks the
    /// table as fully loaded.
    /// </summary>
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(666);

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string Get(int id)
    {
        // Once every entry is cached, the lock is skipped, and an id missing from the cache
        // returns null without reading anything.
        if (fullyLoaded)
        {
            string cached;

            cache.TryGetValue(id, out cached);

            return cached;
        }

        lock (cache)
        {
            string text;

            if (cache.TryGetValue(id, out text))
            {
                return text;
            }

            // The first call opens the resource and reads its header. A nonzero first value is the
            // length of one key shared by all records; zero is followed by a key length that
            // applies per record.
            if (reader == null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();

                returnIds = false;

                reader = new BinaryReader(executingAssembly.GetManifestResourceStream("\u2009\u2008\u2005\u2004\u2004\u200A\u2006\u2008\u2009\u2004\u2006"));

                short headerLength = (short) (reader.ReadInt16() ^ -29179);

                if (headerLength == 0)
                {
                    keyLength = (short) (reader.ReadInt16() ^ -5115);
                }
                else
                {
                    sharedKey = reader.ReadBytes(headerLength);
                }

                AssemblyName name = executingAssembly.GetName();

                publicKeyToken = name.GetPublicKeyToken();

                // An empty token is treated like no token, so the token mixing pass below runs
                // only for a real token.
                if (publicKeyToken != null && publicKeyToken.Length == 0)
                {
                    publicKeyToken = null;
                }
            }

            // Each id maps to a byte offset in the resource. The record at that offset starts with
            // its own key (unless a shared key exists) and then a length word.
            int offset = id ^ 1218920221;

            reader.BaseStream.Position = offset;

            byte[] key;

            if (sharedKey != null)
            {
                key = sharedKey;
            }
            else
            {
                // A stored key length of -1 means each record stores its own key length just
                // before the key.
                short length = keyLength == -1 ? (short) (reader.ReadInt16() ^ -2716 ^ offset) : keyLength;

                key = length != 0 ? reader.ReadBytes(length) : null;
            }

            int dataLength = reader.ReadInt32() ^ offset ^ -695595663;

            // The top bit of the length flags a record stored as one byte per character. It is
            // cleared so the remaining bits give the byte count.
            bool isSingleByte = (dataLength & int.MinValue) != 0;
            if (isSingleByte)
            {
                dataLength &= int.MaxValue;
            }

            byte[] data = StringCipher.Decrypt(key, reader.ReadBytes(dataLength));

            if ((publicKeyToken != null) != returnIds)
            {
                for (int i = 0; i < dataLength; i++)
                {
                    // Rotates each token byte left by 3 and XORs it into the data, cycling through
                    // eight token bytes. For example, token byte 0x81 becomes 0x0C.
                    byte b = publicKeyToken[i & 7];

                    b = (byte) (b << 3 | b >> 5);

                    data[i] = (byte) (data[i] ^ b);
                }
            }

            if (isSingleByte && !returnIds)
            {
                // Widens each byte directly to a char, so this form can hold only characters 0 to
                // 255.
                char[] chars = new char[dataLength];

                for (int i = 0; i < dataLength; i++)
                {
                    chars[i] = (char) data[i];
                }

                text = new string(chars);
            }
            else
            {
                text = Encoding.Unicode.GetString(data, 0, data.Length);
            }

            if (returnIds)
            {
                text = (id + dataLength ^ 936568).ToString("X");
            }

            // Interning makes repeated lookups of equal text share one instance.
            text = string.Intern(text);

            cache.Add(id, text);

            // After the last entry is cached, the stream and keys are released, and later calls
            // take the lock-free path.
            if (cache.Count == 666)
            {
                reader.Close();

                reader = null;
                publicKeyToken = null;
                sharedKey = null;

                fullyLoaded = true;
            }

            return text;
        }
    }
}

/// <summary>
/// The base node type. Its virtual moves return null by default, so a subclass overrides only the
/// directions it supports; for example, text nodes have no children or attributes.
/// </summary>
internal abstract class HtmlNode
{
    private HtmlNode parent;

    public abstract HtmlNode Clone();

    public abstract XPathNodeType GetNodeType();

    public abstract bool IsSamePosition(HtmlNode other);

    public abstract object GetUnderlyingObject();

    protected HtmlNode()
    {
        this.parent = null;
    }

    protected HtmlNode(HtmlNode parent)
    {
        this.parent = parent;
    }

    public HtmlNode GetParent()
    {
        return this.parent;
    }

    public virtual string GetName()
    {
        return string.Empty;
    }

    public virtual bool IsEmptyElement()
    {
        return false;
    }

    public virtual HtmlNode MoveToFirstAttribute()
    {
        return null;
    }

    public virtual HtmlNode MoveToNextAttribute()
    {
        return null;
    }

    public virtual HtmlNode MoveToNext()
    {
        return null;
    }

    public virtual HtmlNode MoveToPrevious()
    {
        return null;
    }

    public virtual HtmlNode MoveToFirstChild()
    {
        return null;
    }

    public HtmlNode GetParentNode()
    {
        return this.parent;
    }

    /// <summary>
    /// Nodes without a value of their own return null, and SetValue does nothing for them.
    /// </summary>
    public virtual string GetValue()
    {
        return null;
    }

    public virtual void SetValue(string value)
    {
    }
}

/// <summary>
/// Decrypts in place and returns the same array. Each byte is XORed with a key byte, the previous
/// input byte plus 3, and a byte from a linear congruential generator seeded from the key and the
/// data length.
/// </summary>
internal static class StringCipher
{
    public static byte[] Decrypt(byte[] key, byte[] data)
    {
        // Only key indices 0 to 2 are read, so the key must hold at least three bytes.
        byte keyByte = key[1];

        int length = data.Length;

        byte previous = (byte) ((length + 11) ^ (keyByte + 7));

        uint seed = (key[0] | (uint) key[2] << 8) + ((uint) previous << 3);

        ushort random = 0;

        for (int i = 0; i < length; i++)
        {
            // Each generator step yields 16 bits that serve two consecutive bytes: the low byte
            // first, then the high byte after the shift.
            if ((i & 1) == 0)
            {
                seed = seed * 214013u + 2531011u;
                random = (ushort) (seed >> 16);
            }

            byte mask = (byte) random;
            random >>= 8;

            byte current = data[i];
            data[i] = (byte) (current ^ keyByte ^ (previous + 3) ^ mask);

            // Chaining uses the input byte rather than the decrypted one, so each output depends
            // on the byte before it in the input.
            previous = current;
        }

        return data;
    }
}
