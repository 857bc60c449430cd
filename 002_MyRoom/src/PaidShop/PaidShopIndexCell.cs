/*
 * Component whose Start and Update methods are empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
    public class PaidShopIndexCell : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {

        }
    }
}
