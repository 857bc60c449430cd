using System;

/// <summary>
/// Maps a UI window id to the help book linked from its content invite, one byte each.
/// </summary>
public class ContentInviteData
{

    private int element_count;
    private ContentInviteElement[] elements;


    public ContentInviteData()
    {
        element_count = 0;
        elements = null;
    }


    public bool create(byte[] bytes, int size)
    {
        ByteArrayInputStream ist = new ByteArrayInputStream(bytes, size);
        if (ist == null)
        {
            return false;
        }
        bool ret = create(ist);
        ist = null;
        return ret;
    }

    public bool create(InputStream ist)
    {
        dispose();
        FileDataInputStream fdis = new FileDataInputStream(ist);
        short ver;
        fdis.readHeader(out ver);
        element_count = fdis.readInt();
        if (element_count > 0)
        {
            elements = new ContentInviteElement[element_count];
        }
        for (int i = 0; i < element_count; i++)
        {
            fdis.seekElementAt(i);
            // elements holds structs, so fields are written in place with no per-row object.
            elements[i].ui_id = fdis.readByte();
            elements[i].help_book_id = fdis.readByte();
        }

        return true;
    }

    public void dispose()
    {
        if (elements != null)
        {
            for (int i = 0; i < element_count; i++)
            {
                elements[i].ui_id = 0;
                elements[i].help_book_id = 0;
            }
            elements = null;
            element_count = 0;
        }
    }


    public ContentInviteElement? Find(UiWindowNameEnum uiid)
    {
        // The id is compared with a byte field, so window ids outside 0–255 never match.
        return Find((short) uiid);
    }
    public ContentInviteElement? Find(short uiid)
    {
        if ( elements == null )
        {
            return null;
        }
        int index = Array.FindIndex( elements, item => item.ui_id == uiid );
        if ( index < 0 )
        {
            return null;
        }
        // Returns a copy of the first match in file order; changing it leaves the table unchanged.
        return elements[ index ];
    }

}




public struct ContentInviteElement
{
    public byte ui_id;
    public byte help_book_id;

    /// <summary>
    /// A help_book_id of 0 means there is no help link.
    /// </summary>
    public bool isEnable { get { return help_book_id != 0; } }
}
