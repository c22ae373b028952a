namespace Brivavel.Model.Raw
{
    /// <summary>
    /// A named setting with its value as text.
    /// </summary>
    public class Setting
    {
        public Setting(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
