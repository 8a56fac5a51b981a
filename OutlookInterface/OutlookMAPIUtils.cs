/*
 * Builds the numeric MAPI property tags that the rest of the program can pass to Outlook property
 * lookups, and holds a small record naming a folder within a store. Each tag is a 32-bit value
 * with the property ID in the high 16 bits and a type code in the low 16 bits. MapiDefs keeps the
 * type codes as fields, and its constructor first fills in the alias type fields and then computes
 * every PR_ field through PROP_TAG, so a tag is only valid after an instance has been constructed.
 * FolderInfo is a separate holder that pairs a folder ID string with its store ID string.
 */
using System.Web;
using Microsoft.Win32;

using Outlook = Microsoft.Office.Interop.Outlook;


namespace OutlookInterface
{
    /// <summary>
    /// Every tag is an instance field rather than a constant, so callers must create a MapiDefs and
    /// read the fields from it. Apart from the few fields given literal values in their
    /// declarations, each tag is 0 until the constructor has run.
    /// </summary>
    class MapiDefs
    {
        #region MAPI_DATA_TYPES
        /// <summary>
        /// These alias fields have no initializer and stay 0 until the constructor copies the base
        /// type codes into them. A PROP_TAG call that used one before that assignment would get
        /// type 0 in its low 16 bits.
        /// </summary>
        private uint PT_SHORT;
        private uint PT_I4;
        private uint PT_FLOAT;
        private uint PT_R8;
        private uint PT_LONGLONG;

        private uint PT_TSTRING;

        /// <summary>
        /// This is the only public type code, and it is set by an initializer, so callers can read
        /// it without depending on constructor order. Its value 64 is 0x40 in the low word of the
        /// time tags.
        /// </summary>
        public uint PT_SYSTIME = 64;

        /// <summary>
        /// Field initializers run before the constructor body, so these base codes already hold
        /// their values when the constructor copies them into the aliases. PT_BINARY (258, 0x102)
        /// is the largest, and all of them fit in the 16 bits that PROP_TAG leaves for the type.
        /// </summary>
        private uint PT_I2      = 2;
        private uint PT_LONG    = 3;
        private uint PT_R4      = 4;
        private uint PT_DOUBLE  = 5;
        private uint PT_BOOLEAN = 11;
        private uint PT_OBJECT  = 13;
        private uint PT_I8      = 20;
        private uint PT_STRING8 = 30;
        private uint PT_UNICODE = 31;
        private uint PT_BINARY  = 258;
        #endregion

        #region MAPI_PROPS
        /// <summary>
        /// The plain, _W and _A forms of a name share one property ID and differ only in the type
        /// code in the low word. The plain form is built with PT_TSTRING, which the constructor
        /// sets equal to PT_UNICODE, so the plain and _W tags hold the same number.
        /// </summary>
        public uint PR_SENDER_ENTRYID;
        public uint PR_SENDER_NAME;
        public uint PR_SENDER_NAME_W;
        public uint PR_SENDER_NAME_A;
        public uint PR_SENDER_ADDRTYPE;
        public uint PR_SENDER_ADDRTYPE_W;
        public uint PR_SENDER_ADDRTYPE_A;
        public uint PR_SENDER_EMAIL_ADDRESS;
        public uint PR_SENDER_EMAIL_ADDRESS_W;
        public uint PR_SENDER_EMAIL_ADDRESS_A;

        public uint PR_CLIENT_SUBMIT_TIME;
        public uint PR_MESSAGE_DELIVERY_TIME;

        public uint PR_SENT_REPRESENTING_ENTRYID;
        public uint PR_SENT_REPRESENTING_NAME;
        public uint PR_SENT_REPRESENTING_NAME_W;
        public uint PR_SENT_REPRESENTING_NAME_A;
        public uint PR_SENT_REPRESENTING_ADDRTYPE;
        public uint PR_SENT_REPRESENTING_ADDRTYPE_W;
        public uint PR_SENT_REPRESENTING_ADDRTYPE_A;
        public uint PR_SENT_REPRESENTING_EMAIL_ADDRESS;
        public uint PR_SENT_REPRESENTING_EMAIL_ADDRESS_W;
        public uint PR_SENT_REPRESENTING_EMAIL_ADDRESS_A;


        public uint PR_ORIGINAL_SENDER_NAME;
        public uint PR_ORIGINAL_SENDER_NAME_W;
        public uint PR_ORIGINAL_SENDER_NAME_A;
        public uint PR_ORIGINAL_SENDER_ADDRTYPE;
        public uint PR_ORIGINAL_SENDER_ADDRTYPE_W;
        public uint PR_ORIGINAL_SENDER_ADDRTYPE_A;
        public uint PR_ORIGINAL_SENDER_EMAIL_ADDRESS;
        public uint PR_ORIGINAL_SENDER_EMAIL_ADDRESS_W;
        public uint PR_ORIGINAL_SENDER_EMAIL_ADDRESS_A;


        public uint PR_LAST_MODIFIER_NAME;
        public uint PR_LAST_MODIFIER_NAME_W;
        public uint PR_LAST_MODIFIER_NAME_A;

        public uint PR_SUBJECT;
        public uint PR_SUBJECT_W;
        public uint PR_SUBJECT_A;

        /// <summary>
        /// It is written as a literal rather than computed, so it is valid before the constructor
        /// runs. It follows the same layout: ID 0x3FDE in the high word and 3 in the low word,
        /// which matches PT_LONG.
        /// </summary>
        public uint PR_INTERNET_CPID = 0x3FDE0003;

        public uint PR_ATTACH_CONTENT_ID;
        public uint PR_ATTACH_CONTENT_ID_W;

        public uint PR_CONVERSATION_TOPIC;
        public uint PR_CONVERSATION_TOPIC_W;
        public uint PR_CONVERSATION_TOPIC_A;

        public uint PR_RESPONSE_REQUESTED;
        public uint PR_MSG_EDITOR_FORMAT;
        public uint PR_PROCESSED;
        public uint PR_MEETING_ALL_DAY_EVENT;
        public uint PR_MEETING_REMAINDER_SET;
        public uint PR_MEETING_REMAINDER_TIME;
        public uint PR_MEETING_REMAINDER_MINUTES_BEFORE_START;

        public uint PR_ATTACHMENT_X400_PARAMETERS;
        public uint PR_ATTACH_DATA_OBJ;
        public uint PR_ATTACH_DATA_BIN;
        public uint PR_ATTACH_ENCODING;
        public uint PR_ATTACH_EXTENSION;
        public uint PR_ATTACH_EXTENSION_W;
        public uint PR_ATTACH_EXTENSION_A;
        public uint PR_ATTACH_FILENAME;
        public uint PR_ATTACH_FILENAME_W;
        public uint PR_ATTACH_FILENAME_A;
        public uint PR_ATTACH_METHOD;
        public uint PR_ATTACH_LONG_FILENAME;
        public uint PR_ATTACH_LONG_FILENAME_W;
        public uint PR_ATTACH_LONG_FILENAME_A;
        public uint PR_ATTACH_PATHNAME;
        public uint PR_ATTACH_PATHNAME_W;
        public uint PR_ATTACH_PATHNAME_A;
        public uint PR_ATTACH_RENDERING;
        public uint PR_ATTACH_TAG;
        public uint PR_RENDERING_POSITION;
        public uint PR_ATTACH_TRANSPORT_NAME;
        public uint PR_ATTACH_TRANSPORT_NAME_W;
        public uint PR_ATTACH_TRANSPORT_NAME_A;
        public uint PR_ATTACH_LONG_PATHNAME;
        public uint PR_ATTACH_LONG_PATHNAME_W;
        public uint PR_ATTACH_LONG_PATHNAME_A;
        public uint PR_ATTACH_MIME_TAG;
        public uint PR_ATTACH_MIME_TAG_W;
        public uint PR_ATTACH_MIME_TAG_A;
        public uint PR_ATTACH_ADDITIONAL_INFO;
        /// <summary>
        /// It is also a literal with the same layout. The low word 0x1E is 30, which matches
        /// PT_STRING8, so this is the 8-bit string form with no _W counterpart here.
        /// </summary>
        public uint PR_BODY_HTML            =	0x1013001E;


        public uint PR_ENTRYID;
        public uint PR_OBJECT_TYPE;
        public uint PR_ICON;
        public uint PR_MINI_ICON;
        public uint PR_STORE_ENTRYID;
        public uint PR_STORE_RECORD_KEY;
        public uint PR_RECORD_KEY;
        public uint PR_MAPPING_SIGNATURE;
        public uint PR_ACCESS_LEVEL;
        public uint PR_INSTANCE_KEY;
        public uint PR_ROW_TYPE;
        public uint PR_ACCESS;

        public uint PR_ROWID;
        public uint PR_DISPLAY_NAME;
        public uint PR_DISPLAY_NAME_W;
        public uint PR_DISPLAY_NAME_A;
        public uint PR_ADDRTYPE;
        public uint PR_ADDRTYPE_W;
        public uint PR_ADDRTYPE_A;
        public uint PR_EMAIL_ADDRESS;
        public uint PR_EMAIL_ADDRESS_W;
        public uint PR_EMAIL_ADDRESS_A;
        public uint PR_COMMENT;
        public uint PR_COMMENT_W;
        public uint PR_COMMENT_A;
        public uint PR_DEPTH;
        public uint PR_PROVIDER_DISPLAY;
        public uint PR_PROVIDER_DISPLAY_W;
        public uint PR_PROVIDER_DISPLAY_A;
        public uint PR_CREATION_TIME;
        public uint PR_LAST_MODIFICATION_TIME;
        public uint PR_RESOURCE_FLAGS;
        public uint PR_PROVIDER_DLL_NAME;
        public uint PR_PROVIDER_DLL_NAME_W;
        public uint PR_PROVIDER_DLL_NAME_A;
        public uint PR_SEARCH_KEY;
        public uint PR_PROVIDER_UID;
        public uint PR_PROVIDER_ORDINAL;
        #endregion

        /// <summary>
        /// Order is required: the alias assignments come first because many of the PROP_TAG calls
        /// below read PT_TSTRING. Moving a tag computation above its alias assignment would
        /// silently produce a tag with type 0.
        /// </summary>
        public MapiDefs()
        {
            PT_SHORT    = PT_I2;
            PT_I4       = PT_LONG;
            PT_FLOAT    = PT_R4;
            PT_R8       = PT_DOUBLE;
            PT_LONGLONG = PT_I8;

            // This choice decides the type of every unsuffixed string tag below, so changing it to
            // PT_STRING8 would turn each of them into its _A form.
            PT_TSTRING  = PT_UNICODE;

            // As a worked example, PR_SENDER_NAME_W is PROP_TAG(31, 3098). 3098 is 0x0C1A, so
            // shifting gives 0x0C1A0000, and OR with 0x1F yields 0x0C1A001F. PR_SENDER_NAME gets
            // the same value, and PR_SENDER_NAME_A gets 0x0C1A001E.
            PR_SENDER_ENTRYID = PROP_TAG(PT_BINARY, 3097);
            PR_SENDER_NAME    = PROP_TAG(PT_TSTRING, 3098);
            PR_SENDER_NAME_W  = PROP_TAG(PT_UNICODE, 3098);
            PR_SENDER_NAME_A  = PROP_TAG(PT_STRING8, 3098);
            PR_SENDER_ADDRTYPE          = PROP_TAG(PT_TSTRING, 3102);
            PR_SENDER_ADDRTYPE_W        = PROP_TAG(PT_UNICODE, 3102);
            PR_SENDER_ADDRTYPE_A        = PROP_TAG(PT_STRING8, 3102);
            PR_SENDER_EMAIL_ADDRESS     = PROP_TAG(PT_TSTRING, 3103);
            PR_SENDER_EMAIL_ADDRESS_W   = PROP_TAG(PT_UNICODE, 3103);
            PR_SENDER_EMAIL_ADDRESS_A   = PROP_TAG(PT_STRING8, 3103);

            // With PT_SYSTIME set to 64, PROP_TAG(64, 57) gives 0x00390040, because 57 is 0x39.
            PR_CLIENT_SUBMIT_TIME       = PROP_TAG( PT_SYSTIME, 57);
            PR_MESSAGE_DELIVERY_TIME    = PROP_TAG( PT_SYSTIME, 3590);

            PR_SENT_REPRESENTING_ENTRYID = PROP_TAG(PT_BINARY, 65);
            PR_SENT_REPRESENTING_NAME = PROP_TAG(PT_TSTRING, 66);
            PR_SENT_REPRESENTING_NAME_W = PROP_TAG(PT_UNICODE, 66);
            PR_SENT_REPRESENTING_NAME_A = PROP_TAG(PT_STRING8, 66);
            PR_SENT_REPRESENTING_ADDRTYPE = PROP_TAG(PT_TSTRING, 100);
            PR_SENT_REPRESENTING_ADDRTYPE_W = PROP_TAG(PT_UNICODE, 100);
            PR_SENT_REPRESENTING_ADDRTYPE_A = PROP_TAG(PT_STRING8, 100);
            PR_SENT_REPRESENTING_EMAIL_ADDRESS = PROP_TAG(PT_TSTRING, 101);
            PR_SENT_REPRESENTING_EMAIL_ADDRESS_W = PROP_TAG(PT_UNICODE, 101);
            PR_SENT_REPRESENTING_EMAIL_ADDRESS_A = PROP_TAG(PT_STRING8, 101);

            PR_ORIGINAL_SENDER_NAME = PROP_TAG(PT_TSTRING, 90);
            PR_ORIGINAL_SENDER_NAME_W = PROP_TAG(PT_UNICODE, 90);
            PR_ORIGINAL_SENDER_NAME_A = PROP_TAG(PT_STRING8, 90);
            PR_ORIGINAL_SENDER_ADDRTYPE = PROP_TAG(PT_TSTRING, 102);
            PR_ORIGINAL_SENDER_ADDRTYPE_W = PROP_TAG(PT_UNICODE, 102);
            PR_ORIGINAL_SENDER_ADDRTYPE_A = PROP_TAG(PT_STRING8, 102);
            PR_ORIGINAL_SENDER_EMAIL_ADDRESS = PROP_TAG(PT_TSTRING, 103);
            PR_ORIGINAL_SENDER_EMAIL_ADDRESS_W = PROP_TAG(PT_UNICODE, 103);
            PR_ORIGINAL_SENDER_EMAIL_ADDRESS_A = PROP_TAG(PT_STRING8, 103);

            PR_LAST_MODIFIER_NAME    = PROP_TAG(PT_TSTRING, 16378);
            PR_LAST_MODIFIER_NAME_W  = PROP_TAG(PT_UNICODE, 16378);
            PR_LAST_MODIFIER_NAME_A  = PROP_TAG(PT_STRING8, 16378);

            PR_SUBJECT            = PROP_TAG(PT_TSTRING, 55);
            PR_SUBJECT_W          = PROP_TAG(PT_UNICODE, 55);
            PR_SUBJECT_A          = PROP_TAG(PT_STRING8, 55);

            // Unlike the other unsuffixed string tags, this one is built with PT_STRING8, so it
            // equals 0x3712001E, while the _W form is 0x3712001F.
            PR_ATTACH_CONTENT_ID = PROP_TAG(PT_STRING8, 0x3712);
            PR_ATTACH_CONTENT_ID_W = PROP_TAG(PT_UNICODE, 0x3712);

            PR_CONVERSATION_TOPIC = PROP_TAG(PT_TSTRING, 112);
            PR_CONVERSATION_TOPIC_W = PROP_TAG(PT_UNICODE, 112);
            PR_CONVERSATION_TOPIC_A = PROP_TAG(PT_STRING8, 112);

            // These mix decimal and hexadecimal IDs, but PROP_TAG treats both the same way. For
            // example, 0x8021 with PT_BOOLEAN (11) gives 0x8021000B.
            PR_RESPONSE_REQUESTED   = PROP_TAG(PT_BOOLEAN, 99);
            PR_MSG_EDITOR_FORMAT    = PROP_TAG(PT_LONG, 0x5909);
            PR_PROCESSED            = PROP_TAG(PT_BOOLEAN, 0x7D01);
            PR_MEETING_ALL_DAY_EVENT = PROP_TAG(PT_BOOLEAN, 0x8021);
            PR_MEETING_REMAINDER_SET = PROP_TAG(PT_BOOLEAN, 0x8013);
            PR_MEETING_REMAINDER_TIME = PROP_TAG(PT_SYSTIME, 0x8026);
            PR_MEETING_REMAINDER_MINUTES_BEFORE_START = PROP_TAG(PT_LONG, 0x8027);

            // PR_ATTACH_DATA_OBJ and PR_ATTACH_DATA_BIN share ID 0x3701 and differ only by type.
            // The object type 13 gives 0x3701000D, and the binary type 258 gives 0x37010102, so
            // the two tags never compare equal.
            PR_ATTACHMENT_X400_PARAMETERS   = PROP_TAG(PT_BINARY,  0x3700);
            PR_ATTACH_DATA_OBJ              = PROP_TAG(PT_OBJECT,  0x3701);
            PR_ATTACH_DATA_BIN              = PROP_TAG(PT_BINARY,  0x3701);
            PR_ATTACH_ENCODING              = PROP_TAG(PT_BINARY,  0x3702);
            PR_ATTACH_EXTENSION         = PROP_TAG(PT_TSTRING, 0x3703);
            PR_ATTACH_EXTENSION_W       = PROP_TAG(PT_UNICODE, 0x3703);
            PR_ATTACH_EXTENSION_A       = PROP_TAG(PT_STRING8, 0x3703);
            PR_ATTACH_FILENAME          = PROP_TAG(PT_TSTRING, 0x3704);
            PR_ATTACH_FILENAME_W        = PROP_TAG(PT_UNICODE, 0x3704);
            PR_ATTACH_FILENAME_A        = PROP_TAG(PT_STRING8, 0x3704);
            PR_ATTACH_METHOD                = PROP_TAG(PT_LONG,    0x3705);
            PR_ATTACH_LONG_FILENAME     = PROP_TAG(PT_TSTRING, 0x3707);
            PR_ATTACH_LONG_FILENAME_W   = PROP_TAG(PT_UNICODE, 0x3707);
            PR_ATTACH_LONG_FILENAME_A   = PROP_TAG(PT_STRING8, 0x3707);
            PR_ATTACH_PATHNAME          = PROP_TAG(PT_TSTRING, 0x3708);
            PR_ATTACH_PATHNAME_W        = PROP_TAG(PT_UNICODE, 0x3708);
            PR_ATTACH_PATHNAME_A        = PROP_TAG(PT_STRING8, 0x3708);
            PR_ATTACH_RENDERING         = PROP_TAG(PT_BINARY,  0x3709);
            PR_ATTACH_TAG               = PROP_TAG(PT_BINARY,  0x370A);
            PR_RENDERING_POSITION   = PROP_TAG(PT_LONG,    0x370B);
            PR_ATTACH_TRANSPORT_NAME    = PROP_TAG(PT_TSTRING, 0x370C);
            PR_ATTACH_TRANSPORT_NAME_W  = PROP_TAG(PT_UNICODE, 0x370C);
            PR_ATTACH_TRANSPORT_NAME_A  = PROP_TAG(PT_STRING8, 0x370C);
            PR_ATTACH_LONG_PATHNAME = PROP_TAG(PT_TSTRING, 0x370D);
            PR_ATTACH_LONG_PATHNAME_W   = PROP_TAG(PT_UNICODE, 0x370D);
            PR_ATTACH_LONG_PATHNAME_A   = PROP_TAG(PT_STRING8, 0x370D);
            PR_ATTACH_MIME_TAG      = PROP_TAG(PT_TSTRING, 0x370E);
            PR_ATTACH_MIME_TAG_W        = PROP_TAG(PT_UNICODE, 0x370E);
            PR_ATTACH_MIME_TAG_A        = PROP_TAG(PT_STRING8, 0x370E);
            PR_ATTACH_ADDITIONAL_INFO   = PROP_TAG(PT_BINARY,  0x370F);

            // These IDs count down from 0xFFF. PR_ENTRYID is PROP_TAG(258, 0xFFF), which is
            // 0x0FFF0102.
            PR_ENTRYID                      = PROP_TAG(PT_BINARY, 0xFFF);
            PR_OBJECT_TYPE                  = PROP_TAG( PT_LONG, 0xFFE);
            PR_ICON                         = PROP_TAG( PT_BINARY, 0xFFD);
            PR_MINI_ICON                    = PROP_TAG( PT_BINARY, 0xFFC);
            PR_STORE_ENTRYID                = PROP_TAG( PT_BINARY, 0xFFB);
            PR_STORE_RECORD_KEY             = PROP_TAG( PT_BINARY, 0xFFA);
            PR_RECORD_KEY                   = PROP_TAG( PT_BINARY, 0xFF9);
            PR_MAPPING_SIGNATURE            = PROP_TAG( PT_BINARY, 0xFF8);
            PR_ACCESS_LEVEL                 = PROP_TAG( PT_LONG, 0xFF7);
            PR_INSTANCE_KEY                 = PROP_TAG( PT_BINARY, 0xFF6);
            PR_ROW_TYPE                     = PROP_TAG( PT_LONG,0xFF5);
            PR_ACCESS                       = PROP_TAG( PT_LONG, 0xFF4);

            PR_ROWID                    = PROP_TAG(PT_LONG, 0x3000);
            PR_DISPLAY_NAME             = PROP_TAG(PT_TSTRING, 0x3001);
            PR_DISPLAY_NAME_W           = PROP_TAG(PT_UNICODE, 0x3001);
            PR_DISPLAY_NAME_A           = PROP_TAG(PT_STRING8, 0x3001);
            PR_ADDRTYPE             = PROP_TAG(PT_TSTRING, 0x3002);
            PR_ADDRTYPE_W               = PROP_TAG(PT_UNICODE, 0x3002);
            PR_ADDRTYPE_A               = PROP_TAG(PT_STRING8, 0x3002);
            PR_EMAIL_ADDRESS            = PROP_TAG(PT_TSTRING, 0x3003);
            PR_EMAIL_ADDRESS_W          = PROP_TAG(PT_UNICODE, 0x3003);
            PR_EMAIL_ADDRESS_A          = PROP_TAG(PT_STRING8, 0x3003);
            PR_COMMENT              = PROP_TAG(PT_TSTRING, 0x3004);
            PR_COMMENT_W                = PROP_TAG(PT_UNICODE, 0x3004);
            PR_COMMENT_A                = PROP_TAG(PT_STRING8, 0x3004);
            PR_DEPTH                    = PROP_TAG(PT_LONG, 0x3005);
            PR_PROVIDER_DISPLAY         = PROP_TAG(PT_TSTRING, 0x3006);
            PR_PROVIDER_DISPLAY_W       = PROP_TAG(PT_UNICODE, 0x3006);
            PR_PROVIDER_DISPLAY_A       = PROP_TAG(PT_STRING8, 0x3006);
            PR_CREATION_TIME            = PROP_TAG(PT_SYSTIME, 0x3007);
            PR_LAST_MODIFICATION_TIME   = PROP_TAG(PT_SYSTIME, 0x3008);
            PR_RESOURCE_FLAGS           = PROP_TAG(PT_LONG, 0x3009);
            PR_PROVIDER_DLL_NAME        = PROP_TAG(PT_TSTRING, 0x300A);
            PR_PROVIDER_DLL_NAME_W      = PROP_TAG(PT_UNICODE, 0x300A);
            PR_PROVIDER_DLL_NAME_A      = PROP_TAG(PT_STRING8, 0x300A);
            PR_SEARCH_KEY               = PROP_TAG(PT_BINARY, 0x300B);
            PR_PROVIDER_UID             = PROP_TAG(PT_BINARY, 0x300C);
            PR_PROVIDER_ORDINAL         = PROP_TAG(PT_LONG, 0x300D);
        }

        /// <summary>
        /// Combines a type code and a property ID into one tag. Because the shift is done on a
        /// uint, any ID bits above bit 15 are dropped. A type code of 0x10000 or more would overlap
        /// the ID bits, which none of the codes in this class do.
        /// </summary>
        protected uint PROP_TAG( uint ulPropType, uint ulPropID )
        {
            // The parentheses around the shift are needed because | and << would otherwise follow
            // C# precedence only by chance. Here the shift already binds tighter, so the result is
            // (ID × 65536) + type whenever the type is below 65536.
            return (((ulPropID) << 16) | (ulPropType));
        }
    }

    /// <summary>
    /// Holds the two identifiers that together locate a folder: the folder's own ID and the ID of
    /// the store that contains it. Both are kept as strings exactly as the caller supplied them.
    /// </summary>
    class FolderInfo
    {
        /// <summary>
        /// The constructor copies both arguments as given, with no null or empty check, so a
        /// FolderInfo can carry null IDs if the caller passes them.
        /// </summary>
        internal FolderInfo(string folderID, string storeID)
        {
            this.FolderID = folderID;
            this.StoreID = storeID;
        }
        /// <summary>
        /// These fields are internal and writable, so any code in the same assembly can change
        /// either ID after construction.
        /// </summary>
        internal string StoreID;
        internal string FolderID;
    }
}
