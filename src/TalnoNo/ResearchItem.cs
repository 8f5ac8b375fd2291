/*
 * Holds one research project's name, progress and unlock data, and reacts to its completion by
 * announcing it and then opening its encyclopedia page. Progress grows through AdvanceProgress and
 * is clamped to 0..timeRequired. unlockKeys counts the unlocks still needed before the project
 * leaves the locked pool.
 */
using System;

namespace TalnoNo
{
    class ResearchItem
    {
        protected string contractName;
        protected string name;
        protected float progress;
        protected float timeRequired;
        protected int unlockKeys = 1;
        protected Type[] unlockItems;
        protected string zedpediaPage;

        public string ContractName
        {
            get { return contractName; }
        }

        public string Name
        {
            get { return name; }
        }

        public float Progress
        {
            get { return progress; }
        }

        public float TimeRequired
        {
            get { return timeRequired; }
        }

        public Type[] UnlockItems
        {
            get { return unlockItems; }
        }

        public int UnlockKeys
        {
            get { return unlockKeys; }
        }

        /// <summary>
        /// The fields are protected and none are set here, so derived projects fill in name,
        /// timeRequired and the rest.
        /// </summary>
        public ResearchItem()
        {

        }

        public void ModifyKeys(int amount)
        {
            unlockKeys += amount;
        }

        public void AdvanceProgress(float amount)
        {
            // Clamping lets Progress >= TimeRequired mark completion exactly: 8 plus 5 with a
            // timeRequired of 10 stores 10.
            progress = Helpers.Clamp(progress + amount, 0, timeRequired);
        }

        /// <summary>
        /// Kept from OnComplete because ShowZedpediaPage runs later, when the popup raises
        /// doneEvent.
        /// </summary>
        Player player1;
        public virtual void OnComplete(Player player)
        {
            player1 = player;

            Assets.screenManager.audiomanager.PlaySound("researchcomplete");
            Popup popup = new ResearchPopup("RESEARCH COMPLETE!", name);
            popup.doneEvent += new EventHandler<EventArgs>(ShowZedpediaPage);
            Assets.screenManager.AddScreen(popup);
        }

        private void ShowZedpediaPage(object sender, EventArgs e)
        {
            player1.AddZedpediaPage(zedpediaPage);
            Assets.screenManager.AddScreen(new Zedpedia(player1.zedpedia_Pages, zedpediaPage));
        }
    }
}
