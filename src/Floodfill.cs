/*
 * Finds a move on a 10x10 grid by a breadth-first flood from the current cell (CX, CY) that stops
 * at walls and at positive-valued cells. Calculate fills Cesty with each reachable positive cell,
 * whose FFNode links back to the start through Parent. It must run before NejlepsiCesta, DalsiPole
 * or Tah are read. Tah turns the first step toward the highest-valued cell into a one-letter
 * direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LovciPokladu
{
    public class Floodfill
    {
        /// <summary>
        /// Indexed [Y, X]. A value of -1 is a wall and positive values are targets ranked by that
        /// value. Any other value is passable.
        /// </summary>
        public int[,] Sit;
        public int CX;
        public int CY;
        public FFNode NejlepsiCesta
        {
            get
            {
                // OrderByDescending is stable, so among equal values the target found first in
                // breadth-first order wins. First throws when Cesty is empty.
                return Cesty.OrderByDescending(c => c.Item1).First().Item2;
            }
        }

        public Tuple<int, int> DalsiPole
        {
            get
            {
                // Item1 is the start node and Item2 is the node one step after it on the chosen
                // path.
                Tuple<FFNode, FFNode> uzel1a2 = NejlepsiCesta.GetFirstNode(null);
                return new Tuple<int, int>(uzel1a2.Item2.X, uzel1a2.Item2.Y);
            }
        }

        public string Tah
        {
            get
            {
                Tuple<int, int> Pole = this.DalsiPole;
                // A step changes only one axis, so one branch matches. The same cell as the
                // current one throws.
                if (Pole.Item1 > CX)
                    return "P";
                else if (Pole.Item1 < CX)
                    return "L";
                else if (Pole.Item2 > CY)
                    return "D";
                else if (Pole.Item2 < CY)
                    return "N";
                else
                    throw new IndexOutOfRangeException();
            }
        }
        public List<Tuple<int, FFNode>> Cesty = new List<Tuple<int, FFNode>>();
        public Floodfill(int[,] sit, int cx, int cy)
        {
            this.CX = cx;
            this.CY = cy;
            this.Sit = sit;
        }

        public void Calculate()
        {
            Cesty.Clear();
            // Every node copies its parent's P, so all P stay 0. The stable OrderBy then takes the
            // oldest entry, making Q a FIFO queue, so each parent chain is a shortest path.
            List<FFNode> Q = new List<FFNode>() { new FFNode(this.CX, this.CY, 0) }; // soupis do zpracování
            List<FFNode> Zpracovane = new List<FFNode>();

            while (Q.Any())
            {
                FFNode n = Q.OrderBy(o => o.P).First();
                Q.Remove(n);
                // Positive cells are recorded but not expanded, so no path runs through a target
                // to reach another.
                Zpracovane.Add(n);
                // if (pole je cil) -> skip zbytek (nahore '> 0')
                if (Sit[n.Y, n.X] > 0)
                    continue;
                // otestuj vsechny sousedni pole
                foreach (var neighbour in MakeNeighbours(n).ToArray())
                {
                    // pokud jiz bylo zpracovano nebo je zed -> skip
                    if (Q.Contains(neighbour) || Zpracovane.Contains(neighbour) || Sit[neighbour.Y, neighbour.X] == -1)
                        continue;
                    // pridej do soupisu k proverce
                    Q.Add(neighbour);
                }
            }
            // konec while (vsechna pole zpracovana)

            foreach (var node in Zpracovane)
            {
                // The start cell is included here too when its own value is positive.
                int cena = Sit[node.Y, node.X];
                if (cena > 0)
                    Cesty.Add(new Tuple<int, FFNode>(cena, node));
            }
        }


        /// <summary>
        /// Dostane rodice, a vrati mu deti
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public IEnumerable<FFNode> MakeNeighbours(FFNode parent)
        {
            // Doleva
            if (parent.X > 0)
            {
                // The limits 0 and 9 fix the grid at 10x10 regardless of the size of Sit.
                FFNode node = new FFNode(parent.X - 1, parent.Y, parent.P);
                node.Parent = parent;
                yield return node;
            }

            // Doprava
            if (parent.X < 9)
            {
                FFNode node = new FFNode(parent.X + 1, parent.Y, parent.P);
                node.Parent = parent;
                yield return node;
            }

            // Nahoru
            if (parent.Y > 0)
            {
                FFNode node = new FFNode(parent.X, parent.Y - 1, parent.P);
                node.Parent = parent;
                yield return node;
            }

            // Dolu
            if (parent.Y < 9)
            {
                FFNode node = new FFNode(parent.X, parent.Y + 1, parent.P);
                node.Parent = parent;
                yield return node;
            }
        }

        /// <summary>
        /// Manhattan distance, e.g. from (1,2) to (4,0) gives 3 + 2 = 5.
        /// </summary>
        public Int32 Heuristic(Int32 startX, Int32 startY, Int32 endX, Int32 endY)
        {
            return Math.Abs(endX - startX) + Math.Abs(endY - startY);
        }
    }

    public class FFNode
    {
        public Int32 X;
        public Int32 Y;
        public Int32 P;
        public FFNode Parent;

        public FFNode(Int32 x, Int32 y, Int32 p)
        {
            this.X = x;
            this.Y = y;
            this.P = p;
        }

        /// <summary>
        /// Najdi v celém strome PRVNÍ uzel a uzel zprava od něj
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public Tuple<FFNode, FFNode> GetFirstNode(FFNode parent)
        {
            // Recurses up the Parent links, passing the current node along, so the root returns
            // itself with the child it was reached from.
            if (this.Parent == null)
                return new Tuple<FFNode,FFNode>(this, parent);
            else
                return this.Parent.GetFirstNode(this);
        }

        public override int GetHashCode()
        {
            // Concatenating X and Y gives a distinct string for each cell with coordinates 0 to 9.
            return (string.Concat(X, Y).GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FFNode))
                return false;
            else
            {
                FFNode That = obj as FFNode;
                // Only the coordinates are compared, ignoring P and Parent, so the Contains checks
                // in Calculate treat any node on the same cell as already seen.
                return That.X == X && That.Y == Y;
            }
        }
    }
}
