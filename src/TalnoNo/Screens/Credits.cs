using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    /// <summary>
    /// The game credits, shown over the title screen (and after the campaign ending). DONE or Esc closes it.
    /// </summary>
    class Credits : TextScreen
    {
        public Credits()
            : base("CREDITS", new string[] {
                "ATOM ZOMBIE SMASHER\n" +
                "A high fidelity tactical simulation programme featuring super video graphic arrays.\n\n" +
                "Made by TELTAVEL GAMES\n" +
                Resources.TeltavelSite + "\n\n" +
                "Music by THE VOLCANICS\n" +
                Resources.VolcanicsSite + "\n\n" +
                "Music by DALE MORROW\n" +
                Resources.BennySite + "\n\n" +
                "Made with SFML LIBRARIES and MONO LIBRARIES\n\n" +
                "Official training software of Nuevos Aires Orbital Command. Contract provided by Nuevo Aires Department of Retribution.\n\n" +
                "Copyright 2011 Teltavel Games"
            })
        {
        }
    }
}
