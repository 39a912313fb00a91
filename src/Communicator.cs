/*
 * Sends requests to the game server over HTTP and turns each plain-text reply into application
 * state. Connect stores the host and port in static fields and sends the start request; Talk
 * builds every URL from those fields, so it only works after Connect. ParseResponse handles three
 * reply kinds: a game-over message, an error message, and a block of lines carrying game id,
 * moves, map and player rows. Its boolean result travels back through Talk to callers, where true
 * means play can go on and false stops manual and automatic moves alike.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net;
using System.Windows;

namespace LovciPokladu
{
    class Communicator
    {
        /// <summary>
        /// Static and shared by all callers; a later Connect replaces the target for every
        /// following request.
        /// </summary>
        private static string _host;
        private static int _port;
        /// <summary>
        /// Null until Connect runs; ParseResponse dereferences it for every reply.
        /// </summary>
        public static App app = null;
        /// <summary>
        /// Holds the parts of the most recent four-part player line; when both player lines are
        /// present it ends up with the second one.
        /// </summary>
        public static string[] StatParts;

        public static bool Connect(string host, int port)
        {
            _host = host;
            _port = port;
            // Set before the first Talk so that ParseResponse can reach the application's
            // dispatcher and properties.
            app = Application.Current as App;

            if (Talk("start")) {
                app.Dispatcher.Invoke(() =>
                {
                    app.ServerAddr = _host;
                    app.ServerPort = _port;
                    // ParseResponse of the start reply has already stored the moves count, so this
                    // copies the starting number of moves.
                    app.InitialMoves = app.MovesLeft;
                });
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Any exception from the download or the parsing is caught here, shown in a message box
        /// and turned into false, so callers never see it.
        /// </summary>
        public static bool Talk(string requestPath)
        {
            Debug.WriteLine(requestPath);
            try
            {
                using (var client = new WebClient())
                {
                    var address = new Uri($"http://{_host}:{_port}/{requestPath}");
                    return ParseResponse(client.DownloadString(address));
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Komunikace se serverem se nezdařila.");
                return false;
            }
        }

        private static bool ParseResponse(string resp)
        {
            // Trimming first lets the prefix checks work even when the reply starts with
            // whitespace.
            resp = resp.Trim();
            if(resp.StartsWith("Konec hry"))
            {
                // Skipping ten characters drops the nine-letter prefix and the space after it.
                // "Konec hry 12 7" yields ["12", "7"]: one number is a lone score, two are own and
                // opponent's points.
                var parts = resp.Substring(10).Trim().Split(' ');
                var msg = String.Empty;
                // With any other count of numbers, no score sentence is added and only the replay
                // question is shown.
                if (parts.Length == 1) msg += "Dosáhli jste " + int.Parse(parts[0]) + " bodů.";
                else if(parts.Length == 2)
                {
                    var points = int.Parse(parts[0]);
                    var pointsHe = int.Parse(parts[1]);
                    if (points > pointsHe)
                        msg += "Vyhráli jste nad svým protihráčem.";
                    else if (points < pointsHe)
                        msg += "Protihráč vyhrál :(";
                    else
                        msg += "Remíza!";
                    msg += "\nNasbírali jste poklad v hodnotě " + points + " bodů, váš protihráč v hodnotě " + pointsHe;
                }

                msg += "\n\nSpustit další hru?";

                // Windows may only be closed, created and shut down on the UI thread, and Talk may
                // be called from another thread.
                app.Dispatcher.Invoke(() =>
                {
                    if (System.Windows.Forms.MessageBox.Show(msg, "Hra skončila!", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Own cleanup procedure because there bug when you open new window, which shuts at beginning down the currenly opened one.
                        Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;

                        //Work-around NewGame
                        foreach (var window in app.Windows) {
                            if (window is MainWindow) {
                                (window as Window).Close();
                            }
                        }
                    
                        var w = new MainWindow();
                        w.Show();

                        //Work-around part 2.
                        Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
                    }
                    else
                    {
                        Application.Current.Shutdown();
                    }
                });

                // Returning false ends an automatic move loop even when a new game window has just
                // been opened.
                return false;
            } else if(resp.StartsWith("Chyba")) {
                System.Windows.Forms.MessageBox.Show(resp, "Zpráva od serveru", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            } else {
                var lines = resp.Split('\n');
                var map = new ObservableCollection<MapField>();
                var secondPlayerExists = false;
                for (var i = 0; i < lines.Length; i++)
                {
                    var line = lines[i].Trim();
                    if (i == 0) {
                        app.Dispatcher.Invoke(() =>
                        {
                            app.GameID = int.Parse(line);
                        });
                    }
                    else if (i == 1) {
                        app.Dispatcher.Invoke(() =>
                        {
                            app.MovesLeft = int.Parse(line);
                        });
                    }
                    else if (i >= 2 && i <= 11) {
                        // Every cell is two characters, so column X is j/2. The row "..XX12" gives
                        // ".." at X 0, "XX" at X 1 and "12" at X 2; a trailing odd character is
                        // dropped.
                        for (var j = 0; j + 1 < line.Length; j += 2) {
                            map.Add(new MapField {
                                Y = i - 2,
                                X = j / 2,
                                Type = line.Substring(j, 2)
                            });
                        }
                    }
                    else if (i == 12) {
                        var parts = line.Split(' ');// x,y, počet sebraných pokladů, počet bodů
                        if (parts.Length == 4) {
                            StatParts = parts;
                            // The server counts from one. "3 5 1 40" gives PlayerX 2, PlayerY 4,
                            // one held treasure and 40 points.
                            var playerX = int.Parse(parts[0]) - 1;
                            var playerY = int.Parse(parts[1]) - 1;
                            app.Dispatcher.Invoke(() =>
                            {
                                app.PlayerX = playerX;
                                app.PlayerY = playerY;
                                app.FirstHeldTreasure = int.Parse(parts[2]);
                                app.FirstScore = int.Parse(parts[3]);
                            });

                            // The marker is added as an extra entry at the same position as the
                            // terrain cell, so that position has two entries in the map.
                            map.Add(new MapField {
                                X = playerX,
                                Y = playerY,
                                Type = "PLAYER"
                            });
                        }
                    }
                    else if (i == 13) {
                        var parts = line.Split(' ');// x,y, počet sebraných pokladů, počet bodů
                        if (parts.Length == 4)
                        {
                            StatParts = parts;
                            var playerX = int.Parse(parts[0]) - 1;
                            var playerY = int.Parse(parts[1]) - 1;
                            // Set only when the opponent line has exactly four parts; a missing or
                            // malformed line leaves it false.
                            secondPlayerExists = true;
                            app.Dispatcher.Invoke(() =>
                            {
                                app.SecondPlayerX = playerX;
                                app.SecondPlayerY = playerY;
                                app.SecondHeldTreasure = int.Parse(parts[2]);
                                app.SecondScore = int.Parse(parts[3]);
                            });

                            map.Add(new MapField
                            {
                                X = playerX,
                                Y = playerY,
                                Type = "ENEMY"
                            });
                        }
                    } else {
                        break;
                    }
                }
                // The map is published once, after the loop, so bindings never see a half-built
                // board.
                app.Dispatcher.Invoke(() =>
                {
                    app.MapField = map;
                    app.SecondPlayerExists = secondPlayerExists;
                });

                return true;
            }
        }
    }
}
