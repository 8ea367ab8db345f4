namespace valdaNia.Core.Logic.MacroCommands
{
    using System.Drawing;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Represents SIZE macro command
    /// </summary>
    public class SizeCommand : Command
    {
        private int? x;
        private int? y;

        /// <summary>
        /// Syntax: SIZE X=n Y=n
        /// </summary>
        public override string Name => "SIZE";


        /// <summary>
        /// Value determines the parameters of the command defined by the regular expression. 
        /// </summary>
        protected override Regex Regex
        {
            get
            {
                // A new Regex is built on each read. Each number may be negative, but variables in
                // X or Y cannot match \d+, so the later expansion only sees digits.
                return new Regex(@"^\s*" + this.Name + @"\s+X=(-?\d+)\s+Y=(-?\d+)\s*$",
                                 RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }
        }

        /// <summary>
        /// Gets the X coordination of the position
        /// </summary>
        public int X
        {
            get
            {
                // Parsed once and cached. int.Parse throws on values too large for an int.
                if (!this.x.HasValue)
                {
                    this.x = int.Parse(MacroManager.Instance.Player.Variables.ExpandVariables(this.RegexMatch.Groups[1].Value, false)); 
                }

                return this.x.Value;
            }
        }
        
        /// <summary>
        /// Gets the Y coordination of the position
        /// </summary>
        public int Y
        {
            get
            {
                if (!this.y.HasValue)
                {
                    this.y = int.Parse(MacroManager.Instance.Player.Variables.ExpandVariables(this.RegexMatch.Groups[2].Value, false));
                }

                return this.y.Value;
            }
        }

        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;
            // X is the width and Y the height of the new window size.
            player.Resize(new Size(this.X, this.Y));
        }
    }
}
