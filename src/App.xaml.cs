/*
 * Keeps the game's shared state on the application object, where the server reply parser writes it
 * and the main window reads it. Each setter stores its value and then raises PropertyChanged with
 * its own name, so bound controls refresh. The reply parser writes the properties through the
 * dispatcher after each reply, and the main window reads the map and positions to draw the board
 * and plan moves. Nothing here checks values, so the state is only as consistent as the last
 * parsed reply.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace LovciPokladu
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, INotifyPropertyChanged
    {
        private string _serverAddr;
        private int _serverPort;
        private int _gameID;
        /// <summary>
        /// Overwritten with the count from every parsed reply.
        /// </summary>
        private int _movesLeft;
        /// <summary>
        /// Set once, after a successful start request, by copying the moves-left count that reply
        /// has just filled in.
        /// </summary>
        private int _initialMoves;
        /// <summary>
        /// Zero-based map coordinates: the parser subtracts one from the server's values before
        /// storing them.
        /// </summary>
        private int _playerX;
        private int _playerY;
        private int _heldTreasure;
        private int _score;
        /// <summary>
        /// Second-player fields keep their last values when a reply has no opponent line; only the
        /// existence flag is reset.
        /// </summary>
        private int _playerX2;
        private int _playerY2;
        private int _heldTreasure2;
        private int _score2;
        /// <summary>
        /// Starts false and is rewritten after every state reply: true only when that reply carried
        /// a four-part opponent line.
        /// </summary>
        private bool _secondPlayerExists = false;
        /// <summary>
        /// Replaced by a whole new collection on each reply rather than edited in place, so holders
        /// of an old reference keep the previous board.
        /// </summary>
        private ObservableCollection<MapField> _mapField;

        #region PropChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter can call this with
        /// no argument. There is no equality check, so assigning an unchanged value still raises
        /// the event.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region PropObj

        public string ServerAddr
        {
            get { return _serverAddr; }
            set
            {
                _serverAddr = value;
                OnPropertyChanged();
            }
        }

        public int ServerPort
        {
            get { return _serverPort; }
            set
            {
                _serverPort = value;
                OnPropertyChanged();
            }
        }

        public int GameID
        {
            get { return _gameID; }
            set
            {
                _gameID = value;
                OnPropertyChanged();
            }
        }

        public int MovesLeft
        {
            get { return _movesLeft; }
            set
            {
                _movesLeft = value;
                OnPropertyChanged();
            }
        }

        public int InitialMoves
        {
            get { return _initialMoves; }
            set
            {
                _initialMoves = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<MapField> MapField
        {
            get { return _mapField; }
            set
            {
                // Because the collection is swapped and not mutated, listeners see a property
                // change; collection-change events on the old instance never fire.
                _mapField = value;
                OnPropertyChanged();
            }
        }

        public int PlayerX
        {
            get { return _playerX; }
            set
            {
                _playerX = value;
                OnPropertyChanged();
            }
        }

        public int PlayerY
        {
            get { return _playerY; }
            set
            {
                _playerY = value;
                OnPropertyChanged();
            }
        }

        public int FirstHeldTreasure
        {
            get { return _heldTreasure; }
            set
            {
                _heldTreasure = value;
                OnPropertyChanged();
            }
        }

        public int FirstScore
        {
            get { return _score; }
            set
            {
                _score = value;
                OnPropertyChanged();
            }
        }

        public int SecondHeldTreasure
        {
            get { return _heldTreasure2; }
            set
            {
                _heldTreasure2 = value;
                OnPropertyChanged();
            }
        }

        public int SecondScore
        {
            get { return _score2; }
            set
            {
                _score2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read by the main window after connecting to show or collapse the second player's
        /// statistics panel.
        /// </summary>
        public bool SecondPlayerExists
        {
            get { return _secondPlayerExists; }
            set
            {
                _secondPlayerExists = value;
                OnPropertyChanged();
            }
        }

        public int SecondPlayerX
        {
            get { return _playerX2; }
            set
            {
                _playerX2 = value;
                OnPropertyChanged();
            }
        }

        public int SecondPlayerY
        {
            get { return _playerY2; }
            set
            {
                _playerY2 = value;
                OnPropertyChanged();
            }
        }
        #endregion


    }
}
