/*
 * Singleton that holds game-wide state: the node grid, whether input is allowed, and a count of
 * bombs left until game over. NodeGrid stores node types in a jagged array indexed [x][y] and
 * keeps a count for each type. Assigning the NodeTypes property is how those counts are refreshed,
 * and it also posts a "Game" "gridchange" event. Code that edits cells takes the array, changes it
 * and assigns it back, as ClearGridNode does. Init keeps the Game object alive across scene loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * @brief Singleton wrapper for Game Object.
 *
 * Singleton object to manage high-level Game level logic
 *
 */
public class Game : MonoSingleton<Game>  {
    /// <summary>
    /// None is 0, so a newly allocated row defaults every cell to None.
    /// </summary>
    public enum eNodeTypes {
        None = 0,
        Bomb,
        Block,
        Item
    }

    public class NodeGrid
    {
        //For speed sake work with these first
        private eNodeTypes[][] m_eNodeTypes = null;
        //Save SOME type of statics from here
        private Dictionary<eNodeTypes, uint> m_dictNodeTypeCount = new Dictionary<eNodeTypes, uint>();

        /// <summary>
        /// Every enum value is seeded with 0 so that later lookups by type do not throw.
        /// </summary>
        public NodeGrid()
        {
            foreach (eNodeTypes eType in Enum.GetValues(typeof(eNodeTypes)))
            {
                m_dictNodeTypeCount.Add(eType, 0);
            }
        }

        public eNodeTypes[][] NodeTypes
        {
            get
            {
                return m_eNodeTypes;
            }
            set
            {
                m_eNodeTypes = value;

                ResetNodeTypeCount();
                UpdateNodeTypeCount();
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes a caller makes to it alter the grid's own
        /// counts.
        /// </summary>
        public Dictionary<eNodeTypes, uint> TypeCount
        {
            get
            {
                return m_dictNodeTypeCount;
            }
        }

        /// <summary>
        /// Counts matching cells in the 3×3 block around the position, including the centre. Cells
        /// outside the grid are skipped, so at (0,0) only 4 cells are checked.
        /// </summary>
        public uint NodeTypesAround(eNodeTypes eType, Vector2 v2Position)
        {
            uint uiCount = 0;
            for (int i = -1; i <= 1; ++i)
            {
                for (int j = -1; j <= 1; ++j)
                {
                    int iX = i + (int)v2Position.x;
                    int iY = j + (int)v2Position.y;
                    // Rows may differ in length, so the y bound is checked against row iX.
                    if (iX >= 0 && iX < m_eNodeTypes.Length && iY >= 0 && iY < m_eNodeTypes[iX].Length && m_eNodeTypes[iX][iY] == eType)
                    {
                        uiCount++;
                    }
                }
            }

            return uiCount;
        }

        /// <summary>
        /// Walks a square of side 2r+1 around the centre. With r = 1 at (0,0) on a 5×5 grid, it
        /// returns "0,0", "0,1", "1,0" and "1,1".
        /// </summary>
        public List<String> NodesAroundLocation(Vector2 v2Center, uint uiRadiusInUnits)
        {
            List<String> listNodes = new List<String>();
            for(int i = ((int)uiRadiusInUnits * -1); i <= (int)uiRadiusInUnits; ++i)
            {
                for(int j = ((int) uiRadiusInUnits * -1); j <= (int)uiRadiusInUnits; ++j)
                {
                    int iX = i + (int)v2Center.x;
                    int iY = j + (int)v2Center.y;
                    if(iX < 0 || iY < 0 || iX >= m_eNodeTypes.Length || iY >= m_eNodeTypes[iX].Length)
                    {
                        continue;
                    }

                    listNodes.Add(iX + "," + iY);
                }
            }

            return listNodes;
        }

        public eNodeTypes GetNodeType(Vector2 v2Pos)
        {
            // There is no bounds check: positions outside the grid throw IndexOutOfRangeException.
            return m_eNodeTypes[(int)v2Pos.x][(int)v2Pos.y];
        }

         public void ResetNodeTypeCount()
        {
            //Reset everything
            foreach (eNodeTypes eType in Enum.GetValues(typeof(eNodeTypes)))
            {
                m_dictNodeTypeCount[eType] = 0;
            }
        }

        /// <summary>
        /// Recounts from scratch, so the counts always match the array as it was at its last
        /// assignment.
        /// </summary>
        public void UpdateNodeTypeCount()
        {
            ResetNodeTypeCount();

            for (uint i = 0; i < m_eNodeTypes.Length; ++i)
            {
                for (uint j = 0; j < m_eNodeTypes[i].Length; ++j)
                {
                    if (m_dictNodeTypeCount.ContainsKey (m_eNodeTypes[i][j]))
                    {
                        m_dictNodeTypeCount[m_eNodeTypes[i][j]]++;
                    }
                    else
                    {
                        m_dictNodeTypeCount.Add (m_eNodeTypes[i][j], 0);
                    }
                }
            }

            // Every recount is announced, including the ones caused by assigning NodeTypes.
            MonoSingleton<EventManager>.instance.PostEvent("Game", "gridchange");
        }
    }

    private NodeGrid m_objGrid = new NodeGrid();

    public NodeGrid Grid
    {
        get
        {
            return m_objGrid;
        }
        set
        {
            m_objGrid = value;
        }
    }

    /// <summary>
    /// Input starts disabled; BombScript also turns it off when a bomb starts blowing.
    /// </summary>
    private bool m_bInputAllowed = false;

    public bool InputAllowed
    {
        get
        {
            return m_bInputAllowed;
        }
        set
        {
            m_bInputAllowed = value;
        }
    }

    private uint m_uiBombsUntilGameOver = 1;

    public uint BombsUntilGameOver
    {
        get
        {
            return m_uiBombsUntilGameOver;
        }
        set
        {
            m_uiBombsUntilGameOver = value;
        }
    }
        // Initialization function
    public override void Init() {
        // The Game object and its grid state survive scene changes.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
