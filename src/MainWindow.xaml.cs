/*
 * Main game window: it connects to the server, shows the board and sends moves, either by hand or
 * through a greedy automatic walker. When the board presenter loads, the connection dialog opens;
 * if it returns false the application shuts down, otherwise the map is bound and the second-player
 * panel is shown or hidden. Buttons and arrow keys send one move each. The automatic button
 * repeats steps toward the nearest treasure, or toward the home base while a treasure is held,
 * until a request fails. Its banned set and visit history live on the window and persist between
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LovciPokladu
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each value is the letter sent as the pohyb parameter, obtained through a char cast.
        /// </summary>
        enum Move
        {
            Left = 'L',
            Right = 'P',
            Up = 'N',
            Down = 'D'
        }

        /// <summary>
        /// Cells found to be dead ends are skipped as candidates until the player next stands on
        /// the friendly base.
        /// </summary>
        HashSet<MapField> banlist = new HashSet<MapField>();
        /// <summary>
        /// The path walked since the last base visit. Cells on it are not picked again, which keeps
        /// the walker from moving back and forth.
        /// </summary>
        Stack<MapField> history = new Stack<MapField>();

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void MapGridPresenter_Loaded(object sender, RoutedEventArgs e)
        {
            var cd = new ConnectionDialog();
            var res = cd.ShowDialog();
            if (res == false)
                Application.Current.Shutdown();
            else {
                MapGridPresenter.DataContext = (Application.Current as App).MapField;
                if ((Application.Current as App).SecondPlayerExists)
                    PlayerTwoStats.Visibility = Visibility.Visible;
                else
                    PlayerTwoStats.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The move letter comes from the button's Tag. The DataContext is rebound after success
        /// because the parser installs a new collection.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if(Communicator.Talk($"tah?id={(Application.Current as App).GameID}&pohyb={(sender as Button).Tag.ToString()}"))
                MapGridPresenter.DataContext = (Application.Current as App).MapField;
        }

        /// <summary>
        /// Keys reuse the buttons, so each key sends the same Tag letter its button would send.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Down)
            {
                Button_Click(GoDo, new RoutedEventArgs());
            }else if(e.Key == Key.Up)
            {
                Button_Click(GoUp, new RoutedEventArgs());
            }else if(e.Key == Key.Left)
            {
                Button_Click(GoLe, new RoutedEventArgs());
            }else if(e.Key == Key.Right)
            {
                Button_Click(GoRi, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// A linear scan that skips PLAYER and ENEMY markers, so it returns the terrain cell
        /// underneath. It returns null when no terrain cell has that position.
        /// </summary>
        private MapField GetFieldAt(int x, int y)
        {
            foreach(var f in (Application.Current as App).MapField) {
                if (f.X == x && f.Y == y && !f.IsPlayer && !f.IsEnemy) {
                    return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Squared distance with no square root, which is enough for comparisons. Parameters are
        /// x1, x2, y1, y2: (1,1) to (4,5) gives 9 + 16 = 25.
        /// </summary>
        private double getDistance(int x1, int x2, int y1, int y2) => Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2);

        /// <summary>
        /// Keeps moving until a request returns false, which happens at game end, on a server error
        /// or on a failed connection, or until a dead end leaves no cell to step back to.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e) //***AI***
        {
            var dir = Move.Left;

            do {
                //*AI* CODE
                MapGridPresenter.DataContext = (Application.Current as App).MapField;

                var distances = new Dictionary<Move, Tuple<int, int>>();
                var treasures_distances = new Dictionary<MapField, Tuple<double, int>>();
                MapField closest = null;
                
                // Zero-based coordinates, as the parser stored them.
                var cx = (Application.Current as App).PlayerX;
                var cy = (Application.Current as App).PlayerY;

                //My position
                var sf = GetFieldAt(cx, cy);

                // Reaching the friendly base starts a fresh trip, so the path and the dead ends
                // are forgotten.
                if (sf.IsFriendlyBase) {
                    history.Clear();
                    banlist.Clear();
                }

                // The current cell is recorded before neighbours are checked, so the walker cannot
                // choose to stay put.
                history.Push(sf);

                MapField baseField = null;

                foreach (var f in (Application.Current as App).MapField) {
                    if (f.IsTreasure) {
                        treasures_distances.Add(f, new Tuple<double, int>(getDistance(f.X, cx, f.Y, cy), f.TreasureValue));
                        // A strict comparison keeps the first treasure found among equally near
                        // ones.
                        if (closest == null || treasures_distances[closest].Item1 > treasures_distances[f].Item1)
                            closest = f;
                        continue;
                    } else if (f.IsFriendlyBase) {
                        baseField = f;
                    }
                }

                //If I hold a treasure
                if ((Application.Current as App).FirstHeldTreasure > 0) {
                    // While holding treasure the target becomes the friendly base, whatever
                    // treasures remain.
                    closest = baseField;
                }

                if(closest == null) {
                    System.Windows.Forms.MessageBox.Show("Nevím kam jít :(");

                } else {
                    dir = Move.Left;

                    MapField cand = null;
                    double closestDist = double.MaxValue, tmpDist;
                    MapField candidate = null;

                    for (int i = -1; i <= 1; i += 2) {
                        // The board is ten by ten, matching the ten parsed rows.
                        if ((cx + i < 0) || (cx + i >= 10))
                            continue; //Out of map
                        cand = GetFieldAt(cx + i, cy);
                        if (cand.IsWall || cand.IsEnemyBase || banlist.Contains(cand) || history.Contains(cand))
                            continue; //Not passable
                        tmpDist = getDistance(closest.X, cand.X, closest.Y, cand.Y);
                        // Only a strictly shorter distance replaces the choice, so ties go to the
                        // earlier neighbour in the order left, right, up, down.
                        if (tmpDist < closestDist) {
                            closestDist = tmpDist;
                            candidate = cand;
                        }
                    }

                    for (int j = -1; j <= 1; j += 2) {
                        if ((cy + j < 0) || (cy + j >= 10))
                            continue; //Out of map
                        cand = GetFieldAt(cx, cy + j);
                        if (cand.IsWall || cand.IsEnemyBase || banlist.Contains(cand) || history.Contains(cand))
                            continue; //Not passable
                        tmpDist = getDistance(closest.X, cand.X, closest.Y, cand.Y);
                        if (tmpDist < closestDist) {
                            closestDist = tmpDist;
                            candidate = cand;
                        }
                    }

                    if(candidate == null) {
                        System.Windows.Forms.MessageBox.Show("Žádná cesta, jdu zpět.");
                        // The current cell is banned and popped, then the previous cell is popped
                        // as well; it is pushed again on the next pass when the player stands on
                        // it. With no previous cell there is nowhere to step back, so the AI stops.
                        banlist.Add(sf);
                        history.Pop();
                        if (history.Count == 0)
                            break;
                        // Stepping back: the direction below is taken from the previous cell
                        // instead of a new neighbour.
                        candidate = history.Pop();
                    }

                    //Where should it go:
                    if (candidate.X < sf.X) {
                        dir = Move.Left;
                    }
                    else if (candidate.X > sf.X) {
                        dir = Move.Right;
                    }
                    else if (candidate.Y < sf.Y) {
                        dir = Move.Up;
                    }
                    else if (candidate.Y > sf.Y) {
                        dir = Move.Down;
                    }
                }
            } while (Communicator.Talk($"tah?id={(Application.Current as App).GameID}&pohyb={(char)dir}"));
        }
    }
}
