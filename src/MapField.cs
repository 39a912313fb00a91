/*
 * Describes one board cell, or a player marker placed at a cell's position, by its coordinates and
 * a type code. Terrain codes are two characters, while markers use "PLAYER" or "ENEMY". The flags
 * and the treasure value are computed from the code on each read. Equality and hashing use only
 * position, so the automatic walker's sets and stacks match cells across successive maps.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace LovciPokladu
{
    public class MapField : INotifyPropertyChanged
    {
        #region PropChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private int _x;
        private int _y;
        private string _type;

        #region PropObj
        public int X
        {
            get { return _x; }
            set { _x = value; OnPropertyChanged(); }
        }

        public int Y
        {
            get { return _y; }
            set { _y = value; OnPropertyChanged(); }
        }

        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                System.Diagnostics.Debug.WriteLine(_type);
                OnPropertyChanged();
                // The derived flags have no fields of their own, so they are announced here
                // whenever the code changes.
                OnPropertyChanged("IsEmpty");
                OnPropertyChanged("IsWall");
                OnPropertyChanged("IsFriendlyBase");
                OnPropertyChanged("IsEnemyBase");
                OnPropertyChanged("IsTreasure");
                OnPropertyChanged("TreasureValue");
                OnPropertyChanged("IsPlayer");
                OnPropertyChanged("IsEnemy");

            }
        }

        public bool IsEmpty => _type == "..";
        public bool IsWall => _type == "XX";
        public bool IsFriendlyBase => _type == "++";
        public bool IsEnemyBase => _type == "--";
        /// <summary>
        /// True when both characters are digits, for example "12"; a code shorter than two
        /// characters would throw.
        /// </summary>
        public bool IsTreasure => Char.IsNumber(_type[0]) && Char.IsNumber(_type[1]);
        public bool IsPlayer => _type == "PLAYER";
        public bool IsEnemy => _type == "ENEMY";
        /// <summary>
        /// Parses the whole code: "12" gives 12, while "XX" or "PLAYER" give 0 because TryParse
        /// fails.
        /// </summary>
        public int TreasureValue
        {
            get
            {
                int x = 0;
                Int32.TryParse(_type, out x);
                return x;
            }
        }
        #endregion

        /// <summary>
        /// Cells compare by position, as FFNode does, so a cell from an earlier map matches the
        /// same cell of the current one.
        /// </summary>
        public override int GetHashCode()
        {
            // Positions (1,12) and (11,2) both concatenate to "112" and share a hash; Equals still
            // tells them apart.
            return (string.Concat(X, Y).GetHashCode());
        }

        public override bool Equals(object obj)
        {
            // A terrain cell and a marker at the same position compare equal.
            return obj is MapField that && that.X == X && that.Y == Y;
        }
    }
}
