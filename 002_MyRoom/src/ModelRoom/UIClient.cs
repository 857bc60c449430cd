/*
 * Opens the bulk purchase dialog by passing a callback-and-field builder to a director.
 */
using UnityEngine;

namespace ModelRoom
{
    public class UIClient
    {

        public void Start(System.Action dst, int field_no) {
            BulkPurchaseDialogDirector director = new BulkPurchaseDialogDirector();
            director.Create(new BulkPurchaseDialogBuilder(dst, field_no));
        }
    }
}
