/*
 * Builds the OK dialog shown after sending: an OK result gets the success message with the default
 * title, any other result a different message and title. The dst action is passed on to the
 * dialog.
 */
using System;

namespace FriendPushNotifications
{
    public class TransmissionResultWindow
    {
        public static OKWindowWithMultiMessage Create(Action dst, ServerApiResult result)
        {
            string message = StringTable.GetStringTable(StringTable.TableData.MESSAGE_3900_3909_MEMBER_INFO);
            string title = StringTable.GetStringTable(StringTable.TableData.MESSAGE_4200_4299_MEMBER_INFO);

            switch (result)
            {
                case ServerApiResult.GAMEAPIRESULT_OK:
                    message = StringTable.GetStringTable(StringTable.TableData.MESSAGE_3900_3909_MEMBER_INFO);
                    break;
                default:
                    message = StringTable.GetStringTable(StringTable.TableData.MESSAGE_4100_4199_MEMBER_INFO);
                    title = StringTable.GetStringTable(StringTable.TableData.MESSAGE_3900_3939_MEMBER_INFO);
                    break;
            }

            return OKWindowWithMultiMessage.Create(dst, title, message);
        }
    }
}
