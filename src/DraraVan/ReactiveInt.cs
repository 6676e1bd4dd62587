namespace DraraVan
{
    /// <summary>An int whose changes are told to its watchers (a status's hit points, watched by the presenters).</summary>
    public class ReactiveInt
    {
        private int value;

        public event System.Action<int> OnChanged;

        public int Value
        {
            get { return value; }
            set
            {
                this.value = value;
                OnChanged?.Invoke(value);
            }
        }
    }
}
