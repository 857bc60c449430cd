/*
 * Builds a PermissionEditWindow by running the builder's steps in a fixed order: create the
 * window, attach the permission manager, approved list acquisition, max count and back button
 * command, then return the result.
 */
using UnityEngine;

namespace MyRoom
{
    /// <summary>
    /// 権限編集ウィンドウ指揮者
    /// </summary>
    public class PermissionEditWindowDirector
    {
        public PermissionEditWindow Create( IPermissionEditWindowBuilder builder )
        {
            builder.CreateWindow();
            builder.SetPermissionManager();
            builder.SetApprovedListAcquisition();
            builder.SetMaxCount();
            builder.SetBackButtonCommand();
            return builder.GetWindow();
        }
    }
}
