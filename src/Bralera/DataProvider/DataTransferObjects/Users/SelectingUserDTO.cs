/*
 * User row for selection lists whose identity is its Guid alone, as used by ==, !=, Equals and
 * GetHashCode. Only IsSelected and RemoveCommand go through SetProperty and raise PropertyChanged;
 * the other properties are plain and raise nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Bralera.DataProvider.DataTransferObjects.Users
{
    public class SelectingUserDTO : INotifyPropertyChanged
    {
        private bool isSelected;
        private ICommand removeCommand;

        public event PropertyChangedEventHandler? PropertyChanged;

        public DateTime CreateDate { get; set; }

        public IExaminer Examiner { get; set; }

        public Guid ExaminerGuid { get; set; }

        public Guid Guid { get; set; }

        public int Id { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public DateTime? LastLogin { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }

        public string Salt { get; set; }

        public ICommand RemoveCommand
        {
            get => removeCommand;
            set => SetProperty(ref removeCommand, value);
        }

        public DateTime UpdateDate { get; set; }
        
        /// <summary>
        /// Returns false for null and for a Guid equal to default(Guid).
        /// </summary>
        public static bool IsNotDefaultUser(SelectingUserDTO userObject) => !(userObject is null) && userObject.Guid != default;
        
        public static bool operator !=(SelectingUserDTO left, SelectingUserDTO right) => !(left == right);

        /// <summary>
        /// Checks for null before touching Guid; when exactly one side is null the XOR is true and
        /// the method returns false.
        /// </summary>
        public static bool operator ==(SelectingUserDTO left, SelectingUserDTO right)
        {
            if (left is null ^ right is null)
            {
                return false;
            }

            if ((left is null) && (right is null))
            {
                return true;
            }
            
            return left.Guid == right.Guid;
        }
        
        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            // Uses == so that the operators and Equals agree; GetHashCode hashes only Guid for the
            // same reason.
            return obj is SelectingUserDTO s && this == s;
        }
        
        public override int GetHashCode() => HashCode.Combine(Guid);

        /// <summary>
        /// Assigns the value and raises PropertyChanged only when the default equality comparer
        /// sees a change, and returns true in that case. CallerMemberName supplies the calling
        /// property's name, so the IsSelected setter raises with "IsSelected". Setting the same
        /// value twice raises the event once.
        /// </summary>
        private bool SetProperty<T>(ref T target, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(value, target))
            {
                return false;
            }

            target = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            return true;
        }
    }
}
