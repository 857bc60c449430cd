/*
 * Holds the step-by-step checks that run before a shortcut skill acts, each written as a
 * hand-driven IEnumerator whose MoveNext resumes from a stored state number.
 * CreateMaterialCheckIterator reads a recipe number from a skill's script, asks the server for the
 * inventory, and checks materials, an optional batch-size window, carry weight, stack limits and
 * free slots. It reports the outcome once through the res callback and then ends. The two
 * skill-learning iterators each yield one call back into the owning ShortCutManager and finish on
 * the following step. None of them supports Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 단축키 매니저.
/// </summary>
public partial class ShortCutManager : MonoBehaviour
{
private sealed partial class CreateMaterialCheckIterator : System.Collections.Generic.IEnumerator<object>, System.IDisposable, System.Collections.IEnumerator {
        /// <summary>
        /// The skill whose script text holds the recipe number after its first space; the caller
        /// sets it before the first MoveNext.
        /// </summary>
        internal SkillElement ele;
        internal System.Action<ShortCutManager.CreateSkillResult, int, int, long[]> res;
        internal int spaceIndex;
        internal string recipeNoText;
        internal int recipeNo;
        internal ClientRecipesElement recipe;
        internal System.Collections.Generic.List<long> materialUniqueNos;
        internal ClientRecipesElement.CreateMaterialInfo[] materialInfos;
        internal int materialIndex;
        internal UnityEngine.GameObject createWindow;
        internal int addedWeight;
        internal int heldWeight;
        internal ClientRecipesElement.CreateProductInfo[] weightProducts;
        internal int weightProductIndex;
        internal InventoryListResponsePacket.Bag[] heldBags;
        internal int heldBagIndex;
        internal ClientRecipesElement.CreateProductInfo[] stackProducts;
        internal int stackProductIndex;
        internal object current;
        internal bool disposing;
        /// <summary>
        /// 0 starts the check, 1 resumes after the inventory request, 2 keeps waiting on the batch
        /// window; -1 ends the iteration.
        /// </summary>
        internal int resumeState;
        private ShortCutManager.CreateMaterialCheckIterator.InventoryClosure inventoryClosure;
        private ShortCutManager.CreateMaterialCheckIterator.WindowClosure windowClosure;
        public bool MoveNext() {
            // The state is cleared to -1 first, so a step that returns without setting a new state
            // ends the iteration.
            int state = this.resumeState;
            this.resumeState = -1;

            if (state == 0)
            {
                this.inventoryClosure = new ShortCutManager.CreateMaterialCheckIterator.InventoryClosure();
                this.inventoryClosure.owner = this;

                // A missing skill or an empty script is reported as Failed before any parsing.
                if (this.ele == null || AreEqual(this.ele.script, string.Empty))
                {
                    res(ShortCutManager.CreateSkillResult.Failed, 0, 0, null);
                    return false;
                }

                // The recipe number is everything after the first space, for example "create 105"
                // gives index 6 and "105". With no space IndexOf gives -1, so the whole script is
                // parsed.
                this.spaceIndex = IndexOfChar(this.ele.script, ' ');
                this.recipeNoText = SubstringFrom(this.ele.script, this.spaceIndex + 1);
                this.recipeNo = int.Parse(this.recipeNoText);

                if (this.recipeNo <= 0)
                {
                    res(ShortCutManager.CreateSkillResult.Failed, 0, 0, null);
                    return false;
                }

                this.recipe = FindRecipe(GlobalResources.GLOBAL_RESOURCES.clientRecipesData, this.recipeNo);
                // The packet is cleared so the next step sees only what the OnInventoryList
                // callback stores for this request.
                this.inventoryClosure.m_inventoryListResPacket = null;
                // The request's return value is yielded as Current. Step 1 reads the packet the
                // callback stored, so it must not run before that callback has fired.
                this.current = NetManager.inst.ExchangePacket<InventoryListResponsePacket>(new System.Action<InventoryListResponsePacket>(this.inventoryClosure.OnInventoryList), CreateInventoryListRequest());

                // After Dispose the state stays -1, so the next MoveNext returns false instead of
                // resuming.
                if (!this.disposing)
                {
                    this.resumeState = 1;
                }

                return true;
            }

            if (state == 1)
            {
                // The batch starts at 10 and each material can only lower it.
                this.inventoryClosure.maxCreateCount = 10;
                this.materialUniqueNos = new System.Collections.Generic.List<long>();
                this.materialInfos = this.recipe.createMaterialInfos;

                // The loop counter is a field, as the other loop counters are, so it lives on the
                // iterator object.
                for (this.materialIndex = 0; this.materialIndex < this.materialInfos.Length; ++this.materialIndex)
                {
                    ClientRecipesElement.CreateMaterialInfo material = this.materialInfos[this.materialIndex];

                    // Material slots with no item number are unused and are skipped.
                    if (material.item_no <= 0)
                    {
                        continue;
                    }

                    bool found = false;
                    InventoryListResponsePacket.Bag[] bags = this.inventoryClosure.m_inventoryListResPacket.inBag;

                    for (int index = 0; index < bags.Length; ++index)
                    {
                        InventoryListResponsePacket.Bag bag = bags[index];

                        // Only the first bag holding the item is checked; later bags with the same
                        // item are not counted.
                        if (material.item_no == bag.itemNo)
                        {
                            if (bag.locked)
                            {
                                res(ShortCutManager.CreateSkillResult.Material_Lock, 0, 0, null);
                                return false;
                            }

                            if (material.need_count > bag.itemCount)
                            {
                                res(ShortCutManager.CreateSkillResult.Not_Possess, 0, 0, null);
                                return false;
                            }

                            // Integer division gives how many batches this bag covers, for example
                            // 25 held with 4 needed gives 6, so the batch becomes min(10, 6) = 6.
                            int possibleCount = bag.itemCount / material.need_count;
                            this.inventoryClosure.maxCreateCount = Min(this.inventoryClosure.maxCreateCount, possibleCount); // 0 <= x <= 10
                            this.materialUniqueNos.Add(bag.itemUniqueNo); // 재료 아이템의 고유 번호로 추가해 준다.

                            found = true;
                            break;
                        }
                    }

                    // A material held in no bag fails the same way as one held in too small a
                    // count.
                    if (!found)
                    {
                        res(ShortCutManager.CreateSkillResult.Not_Possess, 0, 0, null);
                        return false;
                    }
                }

                // The window only opens when more than one batch is possible. With 0 or 1 the
                // state stays 1, the wait below is skipped, and the checks go on with that count.
                if (this.inventoryClosure.maxCreateCount > 1)
                {
                    this.windowClosure = new ShortCutManager.CreateMaterialCheckIterator.WindowClosure();
                    this.windowClosure.owner = this;
                    this.windowClosure.outer = this.inventoryClosure;
                    this.windowClosure.result = false;
                    // OnWindowClosed later stores the player's choice and the chosen count,
                    // replacing the computed batch size.
                    this.createWindow = GetGameObject(ContinuouslyCreateWindow.Create(new System.Action<bool, int>(this.windowClosure.OnWindowClosed), this.inventoryClosure.maxCreateCount));
                    // Setting state to 2 lets the wait below run in this same MoveNext call.
                    state = 2;
                }
            }
            else if (state != 2)
            {
                return false;
            }

            if (state == 2)
            {
                // UnityEngine.Object's != treats a destroyed object as null, so this stays true
                // until the window is destroyed.
                if (NotEqual(this.createWindow, null))
                {
                    // Yielding null waits one frame when the iterator runs as a Unity coroutine,
                    // so the window is polled each frame.
                    this.current = null;

                    if (!this.disposing)
                    {
                        this.resumeState = 2;
                    }

                    return true;
                }

                // The window is gone; unless it was closed with a confirm, the check fails.
                if (!this.windowClosure.result)
                {
                    res(ShortCutManager.CreateSkillResult.Failed, 0, 0, null);
                    return false;
                }
            }

            // The added weight is the largest weight × batch count among the products, not their
            // sum. For example, weights 2 and 5 with a batch of 3 give 15.
            this.addedWeight = 0;
            this.heldWeight = 0;
            this.weightProducts = this.recipe.createProductInfos;

            for (this.weightProductIndex = 0; this.weightProductIndex < this.weightProducts.Length; ++this.weightProductIndex)
            {
                ClientRecipesElement.CreateProductInfo product = this.weightProducts[this.weightProductIndex];

                if (product.item_no > 0)
                {
                    ItemElement productItem = FindItem(GlobalResources.GLOBAL_RESOURCES.itemData, product.item_no);

                    if (productItem != null)
                    {
                        if (productItem.weight * this.inventoryClosure.maxCreateCount > this.addedWeight)
                        {
                            this.addedWeight = productItem.weight * this.inventoryClosure.maxCreateCount;
                        }
                    }
                }
            }

            // The held weight is the sum of weight × count over every bag; items with no data add
            // nothing.
            this.heldBags = this.inventoryClosure.m_inventoryListResPacket.inBag;

            for (this.heldBagIndex = 0; this.heldBagIndex < this.heldBags.Length; ++this.heldBagIndex)
            {
                InventoryListResponsePacket.Bag heldBag = this.heldBags[this.heldBagIndex];
                ItemElement heldItem = FindItem(GlobalResources.GLOBAL_RESOURCES.itemData, heldBag.itemNo);

                if (heldItem != null)
                {
                    this.heldWeight += heldItem.weight * heldBag.itemCount; // 인벤토리 안에 모든 아이템의 무게량
                }
            }

            // Fails only when the total goes strictly over the player's maximum; being exactly at
            // the limit passes.
            if (this.addedWeight + this.heldWeight > PlayerController.inst.playerStatus.maxWeight)
            {
                res(ShortCutManager.CreateSkillResult.Inventory_Over, 0, 0, null);
                return false;
            }

            this.stackProducts = this.recipe.createProductInfos;

            for (this.stackProductIndex = 0; this.stackProductIndex < this.stackProducts.Length; ++this.stackProductIndex)
            {
                ClientRecipesElement.CreateProductInfo product = this.stackProducts[this.stackProductIndex];

                if (product.item_no > 0)
                {
                    bool exists = false;
                    InventoryListResponsePacket.Bag[] bags = this.inventoryClosure.m_inventoryListResPacket.inBag;

                    for (int index = 0; index < bags.Length; ++index)
                    {
                        InventoryListResponsePacket.Bag bag = bags[index];

                        if (product.item_no == bag.itemNo)
                        {
                            // The stack check adds the product's max_num scaled by the batch size.
                            int maxStack = FindItem(GlobalResources.GLOBAL_RESOURCES.itemData, bag.itemNo).maxStack;

                            // For example, 90 held plus max_num 2 × batch 3 is 96, which passes
                            // with a stack limit of 99 and fails with 95.
                            if (bag.itemCount + product.max_num * this.inventoryClosure.maxCreateCount > maxStack)
                            {
                                res(ShortCutManager.CreateSkillResult.Stack_Over, 0, 0, null);
                                return false;
                            }

                            exists = true;
                            break;
                        }
                    }

                    // A product not yet held needs an empty slot. Each such product is compared
                    // against the same packet counts, which this loop does not change.
                    if (!exists && this.inventoryClosure.m_inventoryListResPacket.inBagItemCount >= this.inventoryClosure.m_inventoryListResPacket.inBagFrameCount)
                    {
                        res(ShortCutManager.CreateSkillResult.Inventory_Over, 0, 0, null);
                        return false;
                    }
                }
            }

            // The unique numbers follow the order of the recipe's materials, with the unused slots
            // skipped.
            res(ShortCutManager.CreateSkillResult.OK, this.inventoryClosure.maxCreateCount, this.recipeNo, this.materialUniqueNos.ToArray());
            return false;
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return this.current;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return this.current;
            }
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose() 
        {
            // Together with the disposing checks in MoveNext, this stops any later step from
            // resuming.
            this.disposing = true;
            this.resumeState = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset() 
        {
            // Restarting is not supported; a new iterator must be created instead.
            throw CreateMaterialCheckIterator.CreateNotSupported();
        }

        /// <summary>
        /// The helpers below are one-line wrappers: AreEqual uses string value equality, and
        /// NotEqual uses Unity's object comparison.
        /// </summary>
        internal static bool AreEqual(string a, string b) 
        {
            return a == b;
        }

        internal static int IndexOfChar(string a, char b) 
        {
            return a.IndexOf(b);
        }

        internal static string SubstringFrom(string a, int b) 
        {
            return a.Substring(b);
        }

        internal static ClientRecipesElement FindRecipe(ClientRecipesData a, int b) 
        {
            return a.find(b);
        }

        internal static InventoryListRequestPacket CreateInventoryListRequest() 
        {
            return new InventoryListRequestPacket();
        }

        internal static int Min(int a, int b) 
        {
            return System.Math.Min(a, b);
        }

        internal static UnityEngine.GameObject GetGameObject(UnityEngine.Component a) 
        {
            return a.gameObject;
        }

        internal static bool NotEqual(UnityEngine.Object a, UnityEngine.Object b) 
        {
            return a != b;
        }

        internal static ItemElement FindItem(ItemData a, int b) 
        {
            return a.find(b);
        }

        internal static System.NotSupportedException CreateNotSupported() 
        {
            return new System.NotSupportedException();
        }

        /// <summary>
        /// Holds the inventory reply and the batch count that is shared between MoveNext and the
        /// two callbacks.
        /// </summary>
        private sealed class InventoryClosure {
            internal InventoryListResponsePacket m_inventoryListResPacket;
            internal int maxCreateCount;
            internal ShortCutManager.CreateMaterialCheckIterator owner;
            public InventoryClosure() 
            {
            }

            /// <summary>
            /// Called with the server's inventory reply; only this method sets the packet.
            /// </summary>
            internal void OnInventoryList(InventoryListResponsePacket obj) 
            {
                this.m_inventoryListResPacket = obj;
            }
        }

        private sealed class WindowClosure {
            internal bool result;
            internal ShortCutManager.CreateMaterialCheckIterator owner;
            internal ShortCutManager.CreateMaterialCheckIterator.InventoryClosure outer;
            public WindowClosure() 
            {
            }

            /// <summary>
            /// arg1 is whether the window was confirmed and arg2 is the chosen count, which
            /// replaces the batch size held in the shared closure.
            /// </summary>
            internal void OnWindowClosed(bool arg1, int arg2) 
            {
                this.result = arg1;
                this.outer.maxCreateCount = arg2;
            }
        }
    }

/// <summary>
/// Runs in one step: it yields the value of the owner's ShortcutSkillLearningCheck called with
/// null, null, 0 and false, and ends on the next MoveNext.
/// </summary>
private sealed class SkillLearningCheckIterator : System.Collections.Generic.IEnumerator<object>, System.IDisposable, System.Collections.IEnumerator {
        internal ShortCutManager owner;
        internal object current;
        internal bool disposing;
        /// <summary>
        /// 0 means not started; 1 or -1 makes MoveNext return false.
        /// </summary>
        internal int state;
        [System.Diagnostics.DebuggerHiddenAttribute]
        public SkillLearningCheckIterator() {
        }
        public bool MoveNext() {
            int currentState = this.state;
            this.state = -1;

            if (currentState == 0)
            {
                // The caller sets owner before the first MoveNext, because this call goes through
                // it.
                this.current = this.owner.ShortcutSkillLearningCheck(null, null, 0f, false);

                if (!this.disposing)
                {
                    this.state = 1;
                }

                return true;
            }

            return false;
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return this.current;
            }
        }
        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return this.current;
            }
        }
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose() {
            // Sets the state to -1 so that the next MoveNext returns false.
            this.disposing = true;
            this.state = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset() 
        {
            throw ShortCutManager.SkillLearningCheckIterator.CreateNotSupported();
        }

        internal static System.NotSupportedException CreateNotSupported() 
        {
            return new System.NotSupportedException();
        }
    }

private sealed partial class SkillLearningCheckWithDataIterator : System.Collections.Generic.IEnumerator<object>, System.IDisposable, System.Collections.IEnumerator
    {
        /// <summary>
        /// The fields from here to use_eqlist_time_skillbtn are passed unchanged to
        /// GetInitializeData; the caller fills them before the first step.
        /// </summary>
        internal bool _jobchange;
        internal EquipListResponsePacket equipResponse;
        internal InventoryListResponsePacket.Bag[] bags;
        internal JobElement jobElement;
        internal float use_eqlist_time_skillbtn;
        internal ShortCutManager owner;
        internal object current;
        internal bool disposing;
        /// <summary>
        /// 0 runs the single step, and any other value ends the iteration.
        /// </summary>
        internal int state;
        private ShortCutManager.SkillLearningCheckWithDataIterator.EmptyClosure emptyClosure;
        private sealed class EmptyClosure { }
        [System.Diagnostics.DebuggerHiddenAttribute]
        public SkillLearningCheckWithDataIterator() 
        {
        }
        /// <summary>
        /// The skill check before the bar shows: yields the bar's own start check (GetInitializeData,
        /// which reads the learned skills again) with the arguments held, then ends on the next step.
        /// </summary>
        public bool MoveNext() {
            int currentState = this.state;
            this.state = -1;

            if (currentState == 0)
            {
                this.current = this.owner.GetInitializeData(this._jobchange, this.equipResponse, this.bags, this.use_eqlist_time_skillbtn);

                // If the iterator was disposed, the state stays at -1 and the next call returns
                // false.
                if (!this.disposing)
                {
                    this.state = 1;
                }

                return true;
            }

            return false;
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return this.current;
            }
        }
        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return this.current;
            }
        }
        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose() {
            this.disposing = true;
            this.state = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset() 
        {
            // Throws the NotSupportedException built by the other iterator's helper.
            throw ShortCutManager.SkillLearningCheckIterator.CreateNotSupported();
        }
    }
}
