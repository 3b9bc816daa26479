/*
 * Builds a scrollable list of equally sized cells from a reference cell and a data list. Start
 * reads the cell size along the scroll axis from the reference cell and hides that cell.
 * SetListData then creates or disposes cells to match the data count, lays them out one cell size
 * apart inside Content, moves ContentMaxBounds past the last cell and remeasures the scroll range.
 * Pressing a cell marks it selected and raises OnCellSelected with its data. After a drag, the
 * content can snap so that it lines up with a cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Altetia.Data;
using Altetia.UIControl.Data.Enums;
using Altetia.UIControl.Container;
using Altetia.Interaction;

namespace Altetia.UIControl.List
{
    /// <summary>
    /// A list based on KScrollableContainer that generates its list cells from a reference cell
    /// </summary>
    public class KList : KScrollableContainer
    {
        ///////////////////////////////////////////////////////////
        // EDITOR VARIABLES
        ///////////////////////////////////////////////////////////
        [SerializeField]
        public KListCell ReferenceCell;

        /// <summary>
        /// When set, FinalizeContentPositionAfterDrag aligns Content to a whole cell after each
        /// drag or tap.
        /// </summary>
        [SerializeField]
        public bool ShouldSnapToCell;

        ///////////////////////////////////////////////////////////
        // PRIVATE VARIABLES
        ///////////////////////////////////////////////////////////
        private System.Collections.IList m_Data;

        /// <summary>
        /// Cells in data order: cell i shows item i, and the selection indices refer to this order.
        /// </summary>
        private List<KListCell> m_Cells;

        private KListCell m_SelectedCell;

        private int m_SelectedIndex;

        /// <summary>
        /// The reference cell's width or height, depending on ScrollDirection. It is zero until
        /// Start, so calling SetListData before Start places every cell at the same offset.
        /// </summary>
        private float m_CellLocalSize;

        ///////////////////////////////////////////////////////////
        // EVENTS
        ///////////////////////////////////////////////////////////
        public event System.EventHandler<KListEventArgs> OnCellSelected;

        public override void Awake()
        {
            base.Awake();
            m_Cells = new List<KListCell>();
        }

        public override void Start()
        {
            base.Start();
            Debug.Log("CALCULATING CELL SIZE");
            CalculateCellSize();
            // The reference cell serves only as a template; each copy is activated when it is
            // created.
            ReferenceCell.gameObject.SetActive(false);
        }
        private void CalculateCellSize()
        {
            if (ScrollDirection == ScrollDirectionEnum.HORIZONTAL)
            {
                m_CellLocalSize = ReferenceCell.LocalWidth;
            }
            else if (ScrollDirection == ScrollDirectionEnum.VERTICAL)
            {
                m_CellLocalSize = ReferenceCell.LocalHeight;
            }
            Debug.Log("CELL LOCAL SIZE " + m_CellLocalSize);
        }
        /// <summary>
        /// Use this function to either just update the internal generic list of data or to initialize it
        /// </summary>
        public void SetListData<T>(List<T> _data) where T : KAbstractDataVO
        {
            Debug.Log("Setting Data");

            // A null list leaves m_Data null, so the Count reads that follow throw.
            m_Data = _data as System.Collections.IList;
            //regenerate cells
            RecalculateCellRequirements();
            // Counts match after RecalculateCellRequirements, so each item has a cell at the same
            // index. Cells are reused, so InitData has to replace everything a cell showed before.
            for (int i = 0, count = m_Data.Count; i < count; i++)
            {
                KListCell cell = m_Cells[i];
                cell.InitData(m_Data[i]);
            }

            //remeasure container bounds
            RemeasureContentSize();
            // Same placement as ResetContentPosition, so after new data the list shows its start.
            Vector3 resetPosition = Content.position;
            resetPosition.x = m_ScrollArea.xMax;
            resetPosition.y = m_ScrollArea.yMin;
            Content.position = resetPosition;
        }

        /// <summary>
        /// Selects a cell by index and scrolls: the target is the range minimum moved back by the
        /// index times the cell size, then clamped by ScrollToWorldPosition. OnCellSelected is not
        /// raised here.
        /// </summary>
        public void SetSelectedIndex(int _index)
        {
            // Indices at or past the data count throw; before SetListData, the Count read itself
            // fails because m_Data is null.
            if (_index >= m_Data.Count)
            {
                throw new System.Exception("Index " + _index + " is out of Range. Data is Count " + m_Data.Count);
            }
            if (m_SelectedCell != null)
                m_SelectedCell.IsSelected = false;
            m_SelectedIndex = _index;
            m_SelectedCell = m_Cells[m_SelectedIndex];
            m_SelectedCell.IsSelected = true;
            Vector3 targetPosition = Content.position;
            if (ScrollDirection == ScrollDirectionEnum.HORIZONTAL)
            {
                targetPosition.x = m_ScrollArea.xMin - (m_SelectedIndex * (m_CellLocalSize));
            }
            else if (ScrollDirection == ScrollDirectionEnum.VERTICAL)
            {
                targetPosition.y = m_ScrollArea.yMin - (m_SelectedIndex * (m_CellLocalSize));
            }
            ScrollToWorldPosition(targetPosition);
        }

        /// <summary>
        /// Attached to every created cell. It finds the pressed cell from the event target, so the
        /// target must carry the KListCell component itself.
        /// </summary>
        private void HandleCellOnPressed(object _sender, InteractionEventArgs _e)
        {
            if (m_SelectedCell != null)
                m_SelectedCell.IsSelected = false;
            m_SelectedCell = _e.Target.gameObject.GetComponent<KListCell>();
            // IndexOf gives the cell's position, which is also its data index because cells and
            // data share the same order.
            m_SelectedIndex = m_Cells.IndexOf(m_SelectedCell);
            m_SelectedCell.IsSelected = true;
            Debug.Log("CELL PRESSED " + m_SelectedIndex);

            EventUtil.NotifyEvent(OnCellSelected, this, new KListEventArgs(this, m_SelectedCell, m_SelectedIndex, m_Data[m_SelectedIndex]));
        }

        ///////////////////////////////////////////////////////////
        // UTILITY FUNCTIONS
        ///////////////////////////////////////////////////////////
        private void RecalculateCellRequirements()
        {
            //compare data and cell counts
            int cellDifference = m_Data.Count - m_Cells.Count;
            int i;
            int oldCellCount = m_Cells.Count;
            // Offset of the last cell. For example, 4 items of size 2 give 6: horizontal cells sit
            // at 0, 2, 4 and 6, and vertical cells sit at 6, 4, 2 and 0, so item 0 is on top.
            // ContentMaxBounds then moves to 8.
            float contentMax = (m_Data.Count - 1) * m_CellLocalSize;
            Debug.Log("CONTENT MAX " + contentMax + " m_CellLocalSize " + m_CellLocalSize + " m_Data.Count " + m_Data.Count);
            KListCell cell;
            //if there are fewer cells than data
            if (cellDifference > 0)
            {
                // Each new cell is parented to Content, activated and given the press handler.
                for (i = 0; i < cellDifference; i++)
                {
                    //instantiate and set parent
                    cell = Util.AssetUtil.ExtractComponent<KListCell>(ReferenceCell.gameObject);
                    cell.transform.parent = Content;
                    cell.gameObject.SetActive(true);
                    cell.OnPressed += HandleCellOnPressed;
                    m_Cells.Add(cell);
                }
            }
            //else if there are more cells than data
            else
            {
                //start at the current end and dispose in reverse order
                int finalCount = oldCellCount + cellDifference;
                // Removing from the end keeps the first cells along with their positions and data.
                // With equal counts, finalCount equals oldCellCount and nothing is removed.
                for (i = oldCellCount - 1; i >= finalCount; i--)
                {
                    cell = m_Cells[i];
                    // The handler is detached before Dispose so a disposed cell no longer reaches
                    // this list.
                    cell.OnPressed -= HandleCellOnPressed;
                    cell.Dispose();
                    m_Cells.Remove(cell);
                }
            }

            //now we should be at the correct cell count and proceed to set their positions accordingly
            int cellCount = m_Cells.Count;
            for (i = 0; i < cellCount; i++)
            {
                cell = m_Cells[i];
                // Starting from the reference cell's local position gives every cell the
                // template's off-axis coordinates and z.
                Vector3 position = ReferenceCell.transform.localPosition;
                if (ScrollDirection == ScrollDirectionEnum.HORIZONTAL)
                {
                    position.x = (i * m_CellLocalSize) - cell.MinBounds.localPosition.x;
                }
                else if (ScrollDirection == ScrollDirectionEnum.VERTICAL)
                {
                    position.y = contentMax - (i * m_CellLocalSize) - cell.MinBounds.localPosition.y;
                }
                cell.transform.localPosition = position;
            }

            //update the content max bounds
            Vector3 contentMaxPosition = ContentMaxBounds.localPosition; 
            // ContentMaxBounds ends one cell past the last slot, so empty data puts it at 0.
            // ContentMinBounds is left alone, and the new extent takes effect only when
            // RemeasureContentSize runs, as it does in SetListData.
            if (ScrollDirection == ScrollDirectionEnum.HORIZONTAL)
            {
                contentMaxPosition.x = contentMax + m_CellLocalSize;
            }
            else if (ScrollDirection == ScrollDirectionEnum.VERTICAL)
            {
                contentMaxPosition.y = contentMax + m_CellLocalSize;
            }
            ContentMaxBounds.localPosition = contentMaxPosition;
        }

        ///////////////////////////////////////////////////////////
        // OVERRIDDEN METHODS
        ///////////////////////////////////////////////////////////
        protected override void FinalizeContentPositionAfterDrag()
        {
            // Snapping picks a slot from Content's position. With size 2 and 5 cells, x of -3.2
            // gives (-3.2 - 1) / 2 = -2.1, which the cast truncates to -2. That value lies within
            // the clamp range of -4 to 0, so cell 2 is used and x becomes -4 plus that cell's
            // MinBounds local x.
            if (ShouldSnapToCell && m_Cells.Count > 0)
            {
                //assuming all cells are the same size
                Vector3 contentCurrentPosition = Content.position;
                int index = 0;
                KListCell cell;
                float currentPositionRelative = 0;
                if (ScrollDirection == ScrollDirectionEnum.HORIZONTAL)
                {
                    currentPositionRelative = contentCurrentPosition.x - (m_CellLocalSize * 0.5f);
                    // The clamp keeps the index between 1 minus the count and 0, so its negation
                    // is always a valid cell index.
                    index = Mathf.Clamp((int)(currentPositionRelative / m_CellLocalSize), 1 - m_Cells.Count, 0);
                    cell = m_Cells[-index];
                    contentCurrentPosition.x = (index * m_CellLocalSize) + cell.MinBounds.localPosition.x;
                }
                else if (ScrollDirection == ScrollDirectionEnum.VERTICAL)
                {
                    currentPositionRelative = contentCurrentPosition.y - (m_CellLocalSize * 0.5f);
                    index = Mathf.Clamp((int)(currentPositionRelative / m_CellLocalSize), 1 - m_Cells.Count, 0);
                    cell = m_Cells[-index];
                    contentCurrentPosition.y = (index * m_CellLocalSize) + cell.MinBounds.localPosition.y;
                }
                // The snapped position is still clamped to the scroll range.
                ScrollToWorldPosition(contentCurrentPosition);
            }
        }

        protected override void DisposeSelf()
        {
            base.DisposeSelf();
        }
    }
}
