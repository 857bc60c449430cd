/*
 * Payment window for one purchase. Create instantiates the window on a canvas layer, fills the
 * product name and amount labels, and keeps the purchase detail. The owner wires three setter-only
 * callbacks, and the button handlers forward to them. The two payment buttons pass the stored
 * detail, and the close button passes a closed-result string. A callback left unset makes its
 * button do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace com.garnorex.pay
{
    public class XYPayUI : MonoBehaviour
    {

        [SerializeField] private Text m_ProductName;
        [SerializeField] private Text m_MoneyAmount;
        public XYPay.XYPayPurchaseDetail m_payment;

        private Action<XYPay.XYPayPurchaseDetail> m_onAliPay;
        private Action<XYPay.XYPayPurchaseDetail> m_onWechatPay;
        private Action<string> m_onClose;

        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_ORDER_ID = "orderID";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PRODUCT_ID = "productID";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PRODUCT_NAME = "productName";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_MONEY_AMOUNT = "moneyAmount";

        /// <summary>
        /// Write-only, so callers can replace a callback but never read it; assigning null disables
        /// the matching button.
        /// </summary>
        public Action<XYPay.XYPayPurchaseDetail> AliPayPurchase
        {
            set { m_onAliPay = value; }
        }

        public Action<XYPay.XYPayPurchaseDetail> WechatPayPurchase
        {
            set { m_onWechatPay = value; }
        }

        public Action<string> CloseUI
        {
            set { m_onClose = value; }
        }

        private void Awake()
        {
        }

        /// <summary>
        /// 小遊支払いページ生成
        /// </summary>
        /// <param name="_payment">購入情報</param>
        public static XYPayUI Create(XYPay.XYPayPurchaseDetail _payment)
        {
            // The created window must carry an XYPayUI component, or _modal is null here.
            XYPayUI _modal = UIUtil.CreateUI("XYPayWindow", UGUI.CanvasManager.Layer.Normal2).GetComponent<XYPayUI>();

            // Labels are optional; a missing Text reference just leaves that value undisplayed.
            if (_modal.m_ProductName != null) {
                _modal.m_ProductName.text = _payment.ProductName;
            }
            if (_modal.m_MoneyAmount != null) {
                _modal.m_MoneyAmount.text = _payment.MoneyAmount;
            }

            // Stored so the payment buttons can hand the same detail back without the caller
            // keeping it.
            _modal.m_payment = _payment;

            return _modal;
        }

        public void SetActive(bool enable)
        {
            this.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Only reports the closed result; the window neither hides nor destroys itself here.
        /// </summary>
        public void OnClickCloseButton()
        {
            if (m_onClose != null) {
                m_onClose(XYPayNativeConstants.PLUGIN_RESPONSE_RESULT_CLOSED);
            }
        }

        public void OnClickAliPayButton()
        {
            if (m_onAliPay != null) {
                m_onAliPay(m_payment);
            }
        }

        public void OnClickWechatPayButton()
        {
            if (m_onWechatPay != null) {
                m_onWechatPay(m_payment);
            }
        }
    }
}
