/*
 * Keeps an observable, ordered list of slides that mirrors the application descriptor's
 * ViewsOrder. It inserts, deletes and moves slides within that list. Pass and Refer slides always
 * sit as an adjacent pair, Pass first, and they are inserted, deleted and moved as one unit. Any
 * change to the list's contents writes the whole order back into the descriptor and renumbers the
 * slide links. Replacing the descriptor rebuilds the list and raises SlideCollectionChanged with
 * the previous collection.
 */
using ObdeVex.Kiosk.Model;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class SlidesOrderManipulator
    {
        private readonly IAppDescryptorService appDefinitionService;
        private readonly SlideElementFactory slideElementFactory;

        /// <summary>
        /// This stays null when the descriptor is null at construction. Every public operation
        /// indexes into it and needs it loaded.
        /// </summary>
        private ObservableCollection<SlideElement> slidesOrdered;

        public SlidesOrderManipulator(IAppDescryptorService appDefinitionService,
                                      SlideElementFactory slideElementFactory)
        {
            this.appDefinitionService = appDefinitionService;
            // The subscription rebuilds the list each time the descriptor is replaced.
            // LoadDefinedViews does not use the factory, so it is safe to call before the factory
            // field is assigned.
            appDefinitionService.ApplicationDescryptorChanged += (sender, args) => LoadDefinedViews();
            LoadDefinedViews();
            this.slideElementFactory = slideElementFactory;
        }

        /// <summary>
        /// This event reports only that the collection instance was replaced, not that items were
        /// added, removed or moved inside it.
        /// </summary>
        public event EventHandler<CollectionChangedEventArgs> SlideCollectionChanged;

        public ObservableCollection<SlideElement> SlidesOrdered
        {
            get => slidesOrdered;
            private set
            {
                // The handler moves from the old collection to the new one, so that only the
                // current list writes its order back into the descriptor.
                if (value != slidesOrdered)
                {
                    var previousItem = slidesOrdered;
                    if (slidesOrdered != null)
                        slidesOrdered.CollectionChanged -= currentDescryptors_CollectionChanged;
                    slidesOrdered = value;
                    if (slidesOrdered != null)
                        slidesOrdered.CollectionChanged += currentDescryptors_CollectionChanged;

                    // OldItem is null on the first load.
                    SlideCollectionChanged?.Invoke(this, new CollectionChangedEventArgs(previousItem));
                }
            }
        }

        /// <summary>
        /// This creates the slide, inserts it at the computed position and returns it. A Pass also
        /// gets a matching Refer at the next index, so the pair stays adjacent. For example, in [A,
        /// B, C] based on B, a Pass lands at 2 and its Refer at 3, giving [A, B, P, R, C]. Each
        /// Insert raises CollectionChanged, so the order is renumbered once per slide added.
        /// </summary>
        public SlideElement GetInsertedSlide(Type type, SlideElement basedOn)
        {
            var insertedSlide = slideElementFactory.CreateSlideElement(type, basedOn);
            int insertionIndex = GetInsertionIndex(basedOn);

            SlidesOrdered.Insert(insertionIndex, insertedSlide);

            if (type == typeof(PassViewModel))
                InsertReferSlide(insertionIndex, basedOn);

            return insertedSlide;
        }

        /// <summary>
        /// IndexOfSlideOrPass maps a Refer to its Pass, so deleting either member removes the whole
        /// pair. The Refer at index+1 is removed first, so index still points at the Pass for the
        /// second RemoveAt.
        /// </summary>
        public void DeleteSlide(SlideElement toDelete)
        {
            if (toDelete == null)
                return;

            int index = IndexOfSlideOrPass(toDelete);

            if (SlidesOrdered[index].SlideType == "Pass")
                RemoveReferSlide(index);

            SlidesOrdered.RemoveAt(index);
        }

        /// <summary>
        /// This moves one unit, either a single slide or a Pass/Refer pair, one place to the right.
        /// A Refer is redirected to its Pass. A slide must follow the moved unit. Examples: [P, R,
        /// B] gives [B, P, R]; [A, P, R] moving A gives [P, R, A]; [P1, R1, P2, R2] gives [P2, R2,
        /// P1, R1]; [A, B] gives [B, A].
        /// </summary>
        public void MoveSlideRight(SlideElement toMove)
        {
            if (toMove == null)
                return;

            int index = IndexOfSlideOrPass(toMove);
            toMove = SlidesOrdered[index];

            if (toMove.SlideType == "Pass")
            {
                int passIndex = index;
                int referIndex = index + 1;

                var pass = SlidesOrdered[passIndex];
                var refer = SlidesOrdered[referIndex];

                // If the next slide is another Pass, the two pairs swap whole, so neither pair is
                // split.
                if (SlidesOrdered[referIndex + 1].SlideType == "Pass")
                {
                    int secondPassIndex = referIndex + 1;
                    int secondReferIndex = secondPassIndex + 1;

                    var secondPass = SlidesOrdered[secondPassIndex];
                    var secondRefer = SlidesOrdered[secondReferIndex];

                    SlidesOrdered[passIndex] = secondPass;
                    SlidesOrdered[referIndex] = secondRefer;
                    SlidesOrdered[secondPassIndex] = pass;
                    SlidesOrdered[secondReferIndex] = refer;
                }
                else
                {
                    int toRight = referIndex + 1;
                    var right = SlidesOrdered[toRight];

                    SlidesOrdered[passIndex] = right;
                    SlidesOrdered[referIndex] = pass;
                    SlidesOrdered[toRight] = refer;
                }
            }
            else
            {
                // If a pair sits to the right, the single slide jumps over both its members.
                if (SlidesOrdered[index + 1].SlideType == "Pass")
                {
                    int passIndex = index + 1;
                    int referIndex = passIndex + 1;

                    var pass = SlidesOrdered[passIndex];
                    var refer = SlidesOrdered[referIndex];

                    SlidesOrdered[index] = pass;
                    SlidesOrdered[passIndex] = refer;
                    SlidesOrdered[referIndex] = toMove;
                }
                else
                {
                    int right = index + 1;
                    var rightSlide = SlidesOrdered[right];

                    SlidesOrdered[index] = rightSlide;
                    SlidesOrdered[right] = toMove;
                }
            }
        }

        /// <summary>
        /// This mirrors MoveSlideRight to the left: a Refer to the left means a whole pair sits
        /// there. Examples: [A, P, R] gives [P, R, A]; [P, R, A] moving A gives [A, P, R]; [P2, R2,
        /// P1, R1] gives [P1, R1, P2, R2].
        /// </summary>
        public void MoveSlideLeft(SlideElement toMove)
        {
            if (toMove == null)
                return;

            int index = IndexOfSlideOrPass(toMove);
            toMove = SlidesOrdered[index];

            if (toMove.SlideType == "Pass")
            {
                int passIndex = index;
                int referIndex = passIndex + 1;

                var pass = SlidesOrdered[passIndex];
                var refer = SlidesOrdered[referIndex];

                if (SlidesOrdered[index - 1].SlideType == "Refer")
                {
                    // Here index-1 holds the other pair's Refer and index-2 holds its Pass. So
                    // secondPass actually holds that Refer and secondRefer holds that Pass, and
                    // the assignments below place them back in Pass-then-Refer order.
                    int secondPassIndex = passIndex - 1;
                    int secondReferIndex = secondPassIndex - 1;

                    var secondPass = SlidesOrdered[secondPassIndex];
                    var secondRefer = SlidesOrdered[secondReferIndex];

                    SlidesOrdered[secondReferIndex] = pass;
                    SlidesOrdered[secondPassIndex] = refer;
                    SlidesOrdered[passIndex] = secondRefer;
                    SlidesOrdered[referIndex] = secondPass;
                }
                else
                {
                    int toLeft = passIndex - 1;
                    var left = SlidesOrdered[toLeft];

                    SlidesOrdered[toLeft] = pass;
                    SlidesOrdered[passIndex] = refer;
                    SlidesOrdered[referIndex] = left;
                }
            }
            else
            {
                if (SlidesOrdered[index - 1].SlideType == "Refer")
                {
                    int referIndex = index - 1;
                    int passIndex = referIndex - 1;

                    var pass = SlidesOrdered[passIndex];
                    var refer = SlidesOrdered[referIndex];

                    SlidesOrdered[passIndex] = toMove;
                    SlidesOrdered[referIndex] = pass;
                    SlidesOrdered[index] = refer;
                }
                else
                {
                    int left = index - 1;
                    var leftSlide = SlidesOrdered[left];

                    SlidesOrdered[left] = toMove;
                    SlidesOrdered[index] = leftSlide;
                }
            }
        }

        /// <summary>
        /// Null basedOn appends at the end. A basedOn missing from the list counts as index 0, so
        /// the new slide goes to 1. When basedOn is the last slide, the new slide takes its index
        /// and lands just before it: in [A, B, C] based on C, it inserts at 2. A Pass adds one more
        /// step to skip its Refer: in [A, P, R, B] based on P, 1 becomes 3.
        /// </summary>
        private int GetInsertionIndex(SlideElement basedOn)
        {
            if (basedOn == null)
                return SlidesOrdered.Count;

            int basedOnIndex = SlidesOrdered.IndexOf(basedOn) < 0 ? 0 : SlidesOrdered.IndexOf(basedOn);

            int insertionIndex = SlidesOrdered.LastOrDefault() == basedOn ? basedOnIndex : basedOnIndex + 1;

            if (basedOn.SlideType == "Pass")
                insertionIndex++;

            return insertionIndex;
        }

        /// <summary>
        /// The Refer is built from the same basedOn slide as its Pass.
        /// </summary>
        private void InsertReferSlide(int passIndex, SlideElement basedOn)
        {
            var insertedReferSlide = slideElementFactory.CreateSlideElement(typeof(ReferViewModel), basedOn);
            SlidesOrdered.Insert(passIndex + 1, insertedReferSlide);
        }

        /// <summary>
        /// The Refer must sit directly after its Pass, which holds while every change goes through
        /// this class.
        /// </summary>
        private void RemoveReferSlide(int passIndex)
        {
            SlidesOrdered.RemoveAt(passIndex + 1);
        }

        /// <summary>
        /// The slide must be in the list. For a Refer this returns the index of the Pass just
        /// before it, so callers always work from the start of a pair.
        /// </summary>
        private int IndexOfSlideOrPass(SlideElement slide)
        {
            return slide.SlideType == "Refer" ? SlidesOrdered.IndexOf(slide) - 1 : SlidesOrdered.IndexOf(slide);
        }

        /// <summary>
        /// Each change copies the whole order into the descriptor and renumbers each slide's BackId,
        /// Id and ForwardId, the links the kiosk follows. The first slide gets no BackId and the last
        /// no ForwardId, and any old value is left as it was.
        /// </summary>
        private void currentDescryptors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            appDefinitionService.ApplicationDescryptor.ViewsOrder = SlidesOrdered.ToList();
            foreach (var slideDescryptor in appDefinitionService.ApplicationDescryptor.ViewsOrder)
            {
                // The position is found by searching the list for each element rather than by a
                // running counter.
                int index = appDefinitionService.ApplicationDescryptor.ViewsOrder.IndexOf(slideDescryptor);

                if (index > 0)
                    slideDescryptor.SetPropertyValue(PropertiesNames.OrderNames.BackId, index - 1);

                slideDescryptor.SetPropertyValue(PropertiesNames.OrderNames.Id, index);

                if (index < appDefinitionService.ApplicationDescryptor.ViewsOrder.Count - 1)
                    slideDescryptor.SetPropertyValue(PropertiesNames.OrderNames.ForwardId, index + 1);
            }
        }

        /// <summary>
        /// A null descriptor leaves the current collection as it is. The setter raises
        /// SlideCollectionChanged before AddRange fills the new list, so handlers of that event see
        /// it still empty.
        /// </summary>
        private void LoadDefinedViews()
        {
            if (appDefinitionService.ApplicationDescryptor != null)
            {
                SlidesOrdered = new ObservableCollection<SlideElement>();
                SlidesOrdered.AddRange(appDefinitionService.ApplicationDescryptor.ViewsOrder);
            }
        }
    }

    /// <summary>
    /// Carries the collection that was replaced, so that subscribers can detach from it. It is null
    /// on the first load.
    /// </summary>
    public class CollectionChangedEventArgs : EventArgs
    {
        public CollectionChangedEventArgs(ObservableCollection<SlideElement> oldItem)
        {
            OldItem = oldItem;
        }
        public ObservableCollection<SlideElement> OldItem { get; }
    }
}
