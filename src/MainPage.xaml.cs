/*
 * Runs a one-screen football shooting game. A goal slides up and down the left side of the pitch
 * while the ball waits at the right edge, and tapping the ball sends it left along one of five
 * paths. One repeating timer drives all motion: each tick moves the goal, and only every
 * (qtdCiclosPorNivel + 1)-th tick advances the ball one step or picks a new random aim. When the
 * ball reaches the left edge, DetectaColisaoGol compares its vertical span with the goal's and
 * counts the goal, then hands off to Ganhou for a level change or ends the round when attempts run
 * out. Level and spare balls are read from platform preferences at start-up and written back
 * whenever they change, and CarregaJogo must run after every level change to reset speed, attempts
 * and goal target.
 */
using System;
using System.Threading.Tasks;
using GoalMobile;

using Xamarin.Forms;


namespace CalraNex
{
    public partial class Page1 : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Aim index from 0 to 4, redrawn at random on idle ticks. ellipse_Tapped maps it to
        /// animacaoRolarBola 1 to 5.
        /// </summary>
        private int angulo = 2;
        /// <summary>
        /// Goal direction: 1 adds to topoTrave (moves down the screen) and 2 subtracts from it
        /// (moves up).
        /// </summary>
        private int direcaoTrave = 1;
        /// <summary>
        /// Ball direction: 2 means travelling left towards the goal with esquerdaBola shrinking,
        /// and 1 means travelling back to the right.
        /// </summary>
        private int direcaoBola = 2;
        private ISpeech servicoSpeech;
        /// <summary>
        /// Set after a win or a game over. The roll methods only call DetectaColisaoGol while it is
        /// false and clear it again at the end of each step that moves the ball.
        /// </summary>
        private bool flagJaMostrouGameOverOuGanhou = false;
        /// <summary>
        /// Spare balls the player can convert into attempts. Persisted together with nivel as
        /// "level;extra".
        /// </summary>
        private int extraBall = 0;
        /// <summary>
        /// Shots left in the current round. CarregaJogo sets it to 10, each tap on the ball takes
        /// one, and buttonExtraBalls_Click adds one.
        /// </summary>
        private int numeroTentativas = 0;
        /// <summary>
        /// Goals scored in the current round. Ganhou compares it with numberTotalGoalNextLevel to
        /// decide a level change.
        /// </summary>
        private int contadorGols = 0;
        private int nivel = 0;
        /// <summary>
        /// Goals still needed, counted down per goal and shown in textBlockNumberGoalToNextLevel.
        /// </summary>
        private int numberGoalNextLevel = 0;
        /// <summary>
        /// Fixed copy of the target for the current level, so the countdown in numberGoalNextLevel
        /// does not affect the win test.
        /// </summary>
        private int numberTotalGoalNextLevel = 0;

        private IAdvancedTimer timer;
        /// <summary>
        /// True while a shot is in flight; the timer then steps the ball instead of re-aiming it.
        /// </summary>
        bool flagBola = false;
        int anguloBolaGirando = 0;
        /// <summary>
        /// Countdown of ticks to skip before the ball logic runs again. It is reloaded from
        /// qtdCiclosPorNivel when it drops below zero.
        /// </summary>
        int ciclosAIgnorar;
        /// <summary>
        /// Extra ticks skipped per ball step for the current level, which lets the goal speed up on
        /// fast timers without the ball speeding up at the same rate.
        /// </summary>
        int qtdCiclosPorNivel;

        /// <summary>
        /// Set when the shot went in or passed fully above or below the goal. The next roll step
        /// reads it to turn the ball around and clears it.
        /// </summary>
        bool flagFoiGolOuNaoBateuTrave = false;
        int topoTrave;
        int topoTraveAnterior;
        int topoBola;
        int baseBola;
        /// <summary>
        /// Horizontal position of the ball. The value 0 is used as a marker that tells
        /// StopRolarBola to put the ball back at its start column.
        /// </summary>
        int esquerdaBola;
        int topoOriginalBola;
        int esquerdaOriginalBola;
        int direitaOriginalBola;
        int baseOriginalBola;
        /// <summary>
        /// Which of the five roll paths (1 to 5) timer_TickBola steps. Any other value leaves the
        /// ball in place.
        /// </summary>
        int animacaoRolarBola;
        string enderecoAnuncio = "http://play.google.com/store/apps/dev?id=DEVELOPER_ID";

        /// <summary>
        /// Vertical span of the goal (top and bottom), refreshed by each tick and again from
        /// trave.Y just before a collision test.
        /// </summary>
        int yPauTraveSuperior = 0;
        int yPauTraveInferior = 0;
        /// <summary>
        /// Vertical span of the ball at the moment it reaches the left edge, used by
        /// DetectaColisaoGol.
        /// </summary>
        int yBolaSuperior = 0;
        int yBolaInferior = 0;
        /// <summary>
        /// Asks the next timer tick to move the ball to its start position. It stays set until the
        /// pitch has a real height.
        /// </summary>
        bool flagCarregaJogo = false;
        IPlatformPreferences prefs;
        int contadorAnuncios = 0;


        /// <summary>
        /// Wires the taps, restores saved progress, adds the banner and starts the timer, then
        /// loads the current level.
        /// </summary>
        public Page1()
        {
            this.InitializeComponent();

            // Taps are attached in code on each control, so ellipse, buttonExtraBalls, buttonReset
            // and imageHelp respond through the handlers below.
            TapGestureRecognizer tapEllipse = new TapGestureRecognizer();
            tapEllipse.Tapped += ellipse_Tapped;
            ellipse.GestureRecognizers.Add(tapEllipse);
            TapGestureRecognizer tapExtraBalls = new TapGestureRecognizer();
            tapExtraBalls.Tapped += buttonExtraBalls_Click;
            buttonExtraBalls.GestureRecognizers.Add(tapExtraBalls);
            TapGestureRecognizer tapReset = new TapGestureRecognizer();
            tapReset.Tapped += buttonReset_Click;
            buttonReset.GestureRecognizers.Add(tapReset);
            TapGestureRecognizer tapHelp = new TapGestureRecognizer();
            tapHelp.Tapped += imageHelp_Tapped;
            imageHelp.GestureRecognizers.Add(tapHelp);

            // The platform preferences service must be available before the saved level is parsed
            // just below.
            prefs = DependencyService.Get<IPlatformPreferences>();

            // Saved progress is a "level;extraBalls" string. int.Parse throws if either part is
            // missing or not a number, and a missing separator makes vetLevel[1] throw.
            string[] vetLevel = prefs.GetLevel().Split(';');
            nivel = int.Parse(vetLevel[0]);
            extraBall = int.Parse(vetLevel[1]);
            servicoSpeech = DependencyService.Get<ISpeech>();

            // Inserting at index 0 places the banner ahead of any other header content.
            MyBanner anuncio = new MyBanner();
            painelCabecalho.Children.Insert(0, anuncio);

            // The timer starts at 500 ms, but CarregaJogo replaces the interval with the one for
            // the restored level right after.
            timer = DependencyService.Get<IAdvancedTimer>();
            timer.InitTimer(500, timer_Tick, true);
            timer.StartTimer();


            // Records the ball's bounds as they are at construction time. These values are later
            // used to reset topoBola and baseBola.
            topoOriginalBola = (int)ellipse.Bounds.Top;
            esquerdaOriginalBola = (int)ellipse.Bounds.Left;
            direitaOriginalBola = (int)ellipse.Bounds.Right;
            baseOriginalBola = (int)ellipse.Bounds.Bottom;
            topoBola = topoOriginalBola;
            baseBola = baseOriginalBola;
            // Loading the level last ensures that nivel and extraBall from preferences are already
            // in place when speed, attempts and labels are set.
            CarregaJogo();
            
        }

        static void ExibeAnuncio()
        {
        }

        
        /// <summary>
        /// Resets the round for the current nivel: goal target, labels, attempts, timer speed and
        /// skip count. It also flags the ball for repositioning on the next tick.
        /// </summary>
        private void CarregaJogo()
        {
            // The reposition happens in PosicionaBolaInicial on the next timer tick, not here.
            flagCarregaJogo = true;
            topoBola = topoOriginalBola;
            baseBola = baseOriginalBola;

            int timeInterval = 0;
            // The goal target is nivel + 1 up to level 6, and level 7 keeps 7. A nivel outside
            // 0..7 matches no case, so the target from the previous load stays.
            switch (nivel)
            {
                case 0: // Nivel 1
                    this.numberGoalNextLevel = 1;
                    break;
                case 1: // Nivel 2
                    this.numberGoalNextLevel = 2;
                    break;
                case 2: // Nivel 3
                    this.numberGoalNextLevel = 3;
                    break;
                case 3: // Nivel 4
                    this.numberGoalNextLevel = 4;
                    break;

                case 4: // Nivel 5
                    this.numberGoalNextLevel = 5; // Nova regra 5
                    break;
                case 5: // Nivel 6
                    this.numberGoalNextLevel = 6; // Nova regra
                    break;
                case 6: // Nivel 7
                    this.numberGoalNextLevel = 7;
                    break;
                case 7: // Nivel 8
                    this.numberGoalNextLevel = 7; // Nova regra 7
                    break;
            }
            // Kept separately because DetectaColisaoGol counts numberGoalNextLevel down while
            // Ganhou needs the full target.
            numberTotalGoalNextLevel = numberGoalNextLevel;
            textBlockLevel.Text = nivel.ToString();

            textBlockNumberGoalToNextLevel.Text = this.numberGoalNextLevel.ToString() + " Goals to the next level";
            // Level 0 needs one goal, so it uses the singular wording. Level 7 replaces the text
            // with the final-level message.
            if (nivel == 0)
            {
                textBlockNumberGoalToNextLevel.Text = this.numberGoalNextLevel.ToString() + " Goal to the next level";
            }
            if (nivel == 7)
            {
                textBlockNumberGoalToNextLevel.Text = "Last level, " + this.numberGoalNextLevel.ToString() + " Goal to gain 7 balls";
            }



            // Every level gives 10 attempts. Tick interval times (qtdCiclosPorNivel + 1) sets the
            // ball cadence: 500×1, 400×1, 300×1, 200×2, 100×5, 50×10, 25×20 and 12×41 ms, so a
            // ball step takes 300 to 500 ms while goal ticks come faster. A nivel outside 0..7
            // leaves timeInterval at 0.
            switch (nivel)
            {
                case 0: // Nivel 1
                    numeroTentativas = 10;
                    timeInterval = 500;
                    qtdCiclosPorNivel = 0;
                    break;
                case 1: // Nivel 2
                    numeroTentativas = 10;
                    timeInterval = 400;
                    qtdCiclosPorNivel = 0;
                    break;
                case 2: // Nivel 3
                    numeroTentativas = 10;
                    timeInterval = 300;
                    qtdCiclosPorNivel = 0;
                    break;

                case 3: // Nivel 4
                    numeroTentativas = 10;
                    timeInterval = 200;
                    qtdCiclosPorNivel = 1;
                    break;
                case 4: // Nivel 5
                    numeroTentativas = 10;
                    timeInterval = 100;
                    qtdCiclosPorNivel = 4;
                    break;
                case 5: // Nivel 6
                    numeroTentativas = 10;
                    timeInterval = 50;
                    qtdCiclosPorNivel = 9;
                    break;
                case 6: // Nivel 7
                    numeroTentativas = 10;
                    timeInterval = 25;
                    qtdCiclosPorNivel = 19;
                    break;
                case 7: // Nivel 8
                    numeroTentativas = 10;
                    timeInterval = 12;
                    qtdCiclosPorNivel = 40;
                    break;
            }
            textBlockNumberTemptives.Text = numeroTentativas.ToString();

            // Applying the interval and restarting the skip countdown together keeps the first
            // ball step of the new level in step with its cadence.
            timer.Interval = timeInterval;
            this.ciclosAIgnorar = qtdCiclosPorNivel;

            // The ball starts each round aimed left, towards the goal.
            direcaoBola = 2;

        }
        
        /// <summary>
        /// Runs on every timer tick. It moves the goal, then, on non-skipped ticks, steps the ball
        /// or re-aims it, and finally lets PosicionaBolaInicial place the ball if a load is
        /// pending.
        /// </summary>
        private async  void timer_Tick(object sender, EventArgs e)
        {
            // The background task only posts the work to the main thread, so all layout and field
            // changes below run on the UI thread.
            await Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The direction is flipped before moving, so the goal can pass the top or
                    // bottom edge by up to one step before it turns back.
                    if (topoTrave >= gridFutebol.Height - trave.Height)
                    {
                        direcaoTrave = 2;
                    }
                    if (topoTrave <= 0)
                    {
                        direcaoTrave = 1;
                    }



                    // Goal step is (int)(10 - 1.2 × nivel): 10 px at level 0, (int)6.4 = 6 at
                    // level 3, and (int)1.6 = 1 at level 7.
                    if (direcaoTrave == 1)
                    {
                        topoTrave += (int)(10 - 1.2 * nivel);
                    }
                    else
                    {
                        topoTrave -= (int)(10 - 1.2 * nivel);
                    }
                    // The goal is placed at x = 0, which keeps it on the left edge where the
                    // ball's path ends.
                    AbsoluteLayout.SetLayoutBounds(trave, new Rectangle(0f, topoTrave, trave.Width, trave.Height));
                    yPauTraveSuperior = topoTrave;
                    yPauTraveInferior = topoTrave + (int)trave.Height;

                    // Ball work runs only when the skip countdown is at zero; otherwise only the
                    // goal moves this tick.
                    if (ciclosAIgnorar == 0)
                    {
                        if (flagBola)
                        {
                            timer_TickBola();

                            // Spins the ball 45° per step while it travels, wrapping back to 0
                            // after passing 360.
                            anguloBolaGirando = anguloBolaGirando + 45;
                            if (anguloBolaGirando > 360)
                            {
                                anguloBolaGirando = 0;
                            }
                            ellipse.RotateTo(anguloBolaGirando, 250);
                        }
                        else
                        {
                            // While idle, the ball picks a new aim 0 to 4 and tilts to match, from
                            // +45° for aim 0 to −45° for aim 4. A tap launches whichever aim is
                            // current.
                            angulo = new Random().Next(0, 5);
                            switch (angulo)
                            {
                                case 0: ellipse.RotateTo(45, 500); break;
                                case 1: ellipse.RotateTo(22, 500); break;
                                case 2: ellipse.RotateTo(0, 500); break;
                                case 3: ellipse.RotateTo(-22, 500); break;
                                case 4: ellipse.RotateTo(-45, 500); break;
                            }
                        }
                    }
                    // Example with qtdCiclosPorNivel = 4: the countdown runs 4,3,2,1,0,-1→4, so
                    // the ball acts on one tick in five.
                    ciclosAIgnorar--;
                    if (ciclosAIgnorar < 0)
                    {
                        ciclosAIgnorar = qtdCiclosPorNivel;
                    }
                    topoTraveAnterior = topoTrave;
                    // Called every tick, but it does nothing unless CarregaJogo has set
                    // flagCarregaJogo.
                    PosicionaBolaInicial();
                });
            });
        }

        /// <summary>
        /// Advances the shot one step along the path chosen at launch, then lets StopRolarBola
        /// reset the ball if that step finished the shot.
        /// </summary>
        private void timer_TickBola()
        {
            switch (animacaoRolarBola)
            {
                case 1:
                    RolarBola1Margin();
                    StopRolarBola();
                    break;
                case 2:
                    RolarBola2Margin();
                    StopRolarBola();
                    break;
                case 3:
                    RolarBola3Margin();
                    StopRolarBola();
                    break;
                case 4:
                    RolarBola4Margin();
                    StopRolarBola();
                    break;
                case 5:
                    RolarBola5Margin();
                    StopRolarBola();
                    break;
            }
        }

        /// <summary>
        /// Centres the ball vertically at the right edge, 57 units in from gridFutebol's width. The
        /// pending flag is cleared only once canvasGramado has a measured height.
        /// </summary>
        private async void PosicionaBolaInicial()
        {
            if (flagCarregaJogo == true)
            {
                    // The top is half the pitch height minus half the ball height, so the ball
                    // sits on the vertical midline.
                    double topo = canvasGramado.Height / 2 - ellipse.Height / 2;
                    ellipse.LayoutTo(new Rectangle(gridFutebol.Width - 57, topo, 57, 57));

                    AbsoluteLayout.SetLayoutBounds(ellipse, new Rectangle(gridFutebol.Width - 57, topo, ellipse.Width, ellipse.Height));
                    topoBola = (int)topo;
                    esquerdaBola = (int)gridFutebol.Width - 57;


                    // A height of -1 means the view has not been measured yet, so the flag stays
                    // set and the next tick tries again.
                    if (canvasGramado.Height != -1)
                    {
                        flagCarregaJogo = false;
                        // The welcome alert appears only while imageHelp is hidden, and the image
                        // is shown afterwards, so later reloads skip the alert.
                        if (imageHelp.IsVisible == false)
                        {
                            await DisplayAlert("", "Welcome to Goal Mobile", "Ok");
                            imageHelp.HeightRequest = buttonExtraBalls.Height;
                            imageHelp.IsVisible = true;
                        }
                    }
            }
        }


        /// <summary>
        /// Returns the ball to its resting spot and ends the shot. It only acts when esquerdaBola
        /// is 0, which the roll methods, Ganhou and the game-over path set deliberately.
        /// </summary>
        private void StopRolarBola()
        {
            // timer_TickBola calls this after every step, so this test keeps a mid-flight ball
            // from being reset.
            if (esquerdaBola == 0)
            {
                flagBola = false;
                direcaoBola = 2;
                double topo = canvasGramado.Height / 2 - ellipse.Height / 2;
                AbsoluteLayout.SetLayoutBounds(ellipse, new Rectangle(gridFutebol.Width - 57, topo, ellipse.Width, ellipse.Height));
                baseBola = baseOriginalBola;
                topoBola =(int) topo;
                esquerdaBola = (int)gridFutebol.Width - 57;
            }
        }

        /// <summary>
        /// Stores progress as the level and spare-ball count. The constructor reads them back as a
        /// "level;extra" string.
        /// </summary>
        private void PersisteSettings()
        {
            prefs.SaveLevel(nivel.ToString(), extraBall.ToString());
        }

        /// <summary>
        /// Handles a completed level once the round's goal count reaches the target: plays a sound,
        /// resets the ball, raises the level (capped at 7), awards bonus balls and reloads the
        /// level.
        /// </summary>
        private async void Ganhou()
        {
            int qtdBonus = 0;
            int nivelAnterior = nivel;

            // Returns without changes unless this goal reached the target; DetectaColisaoGol calls
            // it after every goal.
            if (contadorGols == numberTotalGoalNextLevel)
            {
                try
                {
                    DependencyService.Get<IAudio>().PlayAudioFile("Ganhou.wav");
                }
                catch (Exception)
                {
                }
                flagFoiGolOuNaoBateuTrave = true;
                direcaoBola = 2;
                topoBola = topoOriginalBola;
                baseBola = baseOriginalBola;
                esquerdaBola = 0;
                StopRolarBola();
                contadorGols = 0;
                // Level 7 is the last: reaching its target again keeps nivel at 7.
                if (nivel < 7)
                {
                    this.nivel = this.nivel + 1;
                    PersisteSettings();
                }
                // The bonus equals the new level number, so going from level 2 to 3 gives 3 balls.
                // Repeating level 7 gives 7 each time.
                switch (nivel)
                {
                    case 1:
                        qtdBonus = 1;
                        break;
                    case 2:
                        qtdBonus = 2;
                        break;
                    case 3:
                        qtdBonus = 3;
                        break;
                    case 4:
                        qtdBonus = 4;
                        break;
                    case 5:
                        qtdBonus = 5;
                        break;
                    case 6:
                        qtdBonus = 6;
                        break;
                    case 7:
                        qtdBonus = 7;
                        break;
                }
                textBlockLevel.Text = nivel.ToString();
                // Saved again here because the bonus is added after the level change was stored.
                extraBall = extraBall + qtdBonus;
                PersisteSettings();
                // Marks that a result was just shown. The roll methods use this flag to skip
                // collision checks.
                flagJaMostrouGameOverOuGanhou = true;
                // nivelAnterior tells a real level-up apart from a repeat of level 7, which needs
                // different wording.
                if (nivelAnterior < 7)
                {
                    await DisplayAlert("", "You pass to level " + this.nivel.ToString() + "\nYou gain " + qtdBonus.ToString() + " extra Balls", "Ok");
                }
                else
                {
                    await DisplayAlert("", "You stay in last level\nbut you gain " + qtdBonus.ToString() + " extra Balls", "Ok");
                }
                // The reload runs after the alert is dismissed, so attempts, speed and target for
                // the new level take effect only then.
                CarregaJogo();
                ExibeAnuncio();
            }
        }

        /// <summary>
        /// Decides the outcome when the ball reaches the left edge. A goal increments the score, a
        /// ball fully above or below the goal passes by, and a partial overlap leaves the flag
        /// false so the caller bounces it back. It then ends the round when no attempts are left.
        /// </summary>
        private async void DetectaColisaoGol()
        {
            // A goal needs the ball's whole vertical span inside the goal's span and the ball
            // moving left. Example: goal 100–220 and ball 130–187 counts as a goal, but ball
            // 200–257 does not.
            if ((yBolaSuperior >= yPauTraveSuperior) && (yBolaInferior <= yPauTraveInferior) && (direcaoBola == 2))
            {
                try
                {
                    servicoSpeech.Falar("Goooooooooooooooooooooooooaaaaaaaaaaaaaaaaaaaaaaaaaaaaalllllllllllllllllll");
                }
                catch (Exception)
                {
                }


                // Setting the flag makes the roll method keep the ball heading left this step
                // instead of bouncing.
                contadorGols++;
                flagFoiGolOuNaoBateuTrave = true;


                // Counts down the goals still needed. The label switches to singular wording at 1,
                // and level 7 uses its own wording.
                numberGoalNextLevel--;
                this.textBlockNumberGoalToNextLevel.Text = numberGoalNextLevel.ToString() + " goals to the next level";
                if (numberGoalNextLevel == 1)
                {
                    textBlockNumberGoalToNextLevel.Text = numberGoalNextLevel.ToString() + " goal to the next level";
                }
                if (nivel == 7)
                {
                    textBlockNumberGoalToNextLevel.Text = "Last level, " + numberGoalNextLevel.ToString() + " goal to gain 7 balls";
                }



                // The ball span is recomputed from topoBola here before Ganhou runs.
                yBolaSuperior = topoBola;
                yBolaInferior = yBolaSuperior + (int)ellipse.Height;
                Ganhou();
            }
            else
            {
                // The ball misses the goal completely, above or below it, so it is treated like a
                // goal for movement and carries on without a kick sound.
                if ((yBolaSuperior > yPauTraveInferior) || (yBolaInferior < yPauTraveSuperior))
                {
                    if (direcaoBola == 2)
                    {
                        flagFoiGolOuNaoBateuTrave = true;
                    }
                }
            }
            // numeroTentativas was already decremented at the tap, so this fires as the tenth shot
            // of a round resolves.
            if (numeroTentativas == 0)
            {
                try
                {
                    DependencyService.Get<IAudio>().PlayAudioFile("Fechou.wav");
                }
                catch (Exception)
                {
                }

                contadorGols = 0;
                direcaoBola = 2;
                esquerdaBola = 0;
                StopRolarBola();
                topoBola = topoOriginalBola;
                baseBola = baseOriginalBola;
                // CarregaJogo keeps the current level and restores 10 attempts, so a game over
                // only restarts the round, not the progress.
                CarregaJogo();
                direcaoBola = 2;

                // The alert is not awaited, so the flags below are set while it is still on
                // screen.
                DisplayAlert("Game Over", "Try Again", "Ok");
                flagJaMostrouGameOverOuGanhou = true;
                ExibeAnuncio();

            }

        }

        /// <summary>
        /// Path 1: the ball moves 50 left and 20 up per step on the way to the goal, and back 50
        /// right and 20 down after turning. Paths 2 to 5 share this structure and differ only in
        /// the vertical change.
        /// </summary>
        private void RolarBola1Margin()
        {

            double escalaMovimento = ellipse.Width;

            // A flag left from the previous edge check turns the ball around now, sending it back
            // to the right.
            if (flagFoiGolOuNaoBateuTrave == true)
            {
                direcaoBola = 1;
                flagFoiGolOuNaoBateuTrave = false;
            }

            // The edge test triggers once the ball's left side is within one ball width of x = 0
            // while moving left.
            if ((esquerdaBola <= escalaMovimento) && (direcaoBola == 2))
            {
                // The timer stops during collision handling so the awaited alerts and resets below
                // cannot overlap with further ticks, and it restarts after.
                timer.StopTimer();
                yBolaSuperior = (int)ellipse.Y;
                yBolaInferior = yBolaSuperior + (int)ellipse.Height;
                yPauTraveSuperior = (int)trave.Y;
                yPauTraveInferior = yPauTraveSuperior + (int)trave.Height;

                // Skipped right after a win or game over, so the same arrival is not scored twice.
                if (flagJaMostrouGameOverOuGanhou == false)
                {
                    DetectaColisaoGol();
                }

                // A goal or a clean miss keeps the ball moving left for one more step, and the
                // next call reverses it. A hit on the post reverses it at once with a kick sound.
                if (flagFoiGolOuNaoBateuTrave == true)
                {
                    direcaoBola = 2;
                }
                else
                {
                    direcaoBola = 1;
                    try
                    {
                        DependencyService.Get<IAudio>().PlayAudioFile("Chute5.wav");
                    }
                    catch (Exception)
                    {
                    }
                }

                timer.StartTimer();
            }


            // The vertical change uses the direction just decided, so a bounce changes vertical
            // direction in the same step.
            if (direcaoBola == 1)// esquerda -> direita
            {
                topoBola += 20;
            }
            else
            {
                topoBola -= 20;
            }

            if (direcaoBola == 1)// esquerda -> direita
            {
                esquerdaBola += 50;

                // Once the returning ball reaches the right edge, it is marked with esquerdaBola =
                // 0 and reset by StopRolarBola; the early return skips the layout update.
                if ((esquerdaBola + ellipse.Width) >= gridFutebol.Width)
                {
                    esquerdaBola = 0;
                    StopRolarBola();
                    return;
                }
            }
            else
            {
                esquerdaBola -= 50;
            }


            // Only esquerdaBola and topoBola set the drawn position.
            AbsoluteLayout.SetLayoutBounds(ellipse, new Rectangle(esquerdaBola, topoBola, ellipse.Width, ellipse.Height));

            // Cleared after every drawn step, so the guard against duplicate results only lasts
            // until the ball next moves.
            flagJaMostrouGameOverOuGanhou = false;
        }

        /// <summary>
        /// Path 2: same as path 1 but with a 10-unit vertical change per step, rising while moving
        /// left.
        /// </summary>
        private void RolarBola2Margin()
        {

            double escalaMovimento = ellipse.Width;

            if (flagFoiGolOuNaoBateuTrave == true)
            {
                direcaoBola = 1;
                flagFoiGolOuNaoBateuTrave = false;
            }

            if ((esquerdaBola <= escalaMovimento) && (direcaoBola == 2))
            {
                timer.StopTimer();
                yBolaSuperior =(int) ellipse.Y;
                yBolaInferior = yBolaSuperior + (int)ellipse.Height;
                yPauTraveSuperior =(int) trave.Y;
                yPauTraveInferior = yPauTraveSuperior + (int)trave.Height;

                if (flagJaMostrouGameOverOuGanhou == false)
                {
                    DetectaColisaoGol();
                }

                if (flagFoiGolOuNaoBateuTrave == true)
                {
                    direcaoBola = 2;
                }
                else
                {
                    direcaoBola = 1;
                    try
                    {
                        DependencyService.Get<IAudio>().PlayAudioFile("Chute5.wav");
                    }
                    catch (Exception)
                    {
                    }
                }                
                timer.StartTimer();
            }


            // Moving left subtracts 10 from topoBola, so the ball drifts up at half the rate of
            // path 1.
            if (direcaoBola == 1)// esquerda -> direita
            {
                topoBola += 10;
            }
            else
            {
                topoBola -= 10;
            }

            if (direcaoBola == 1)// esquerda -> direita
            {
                esquerdaBola += 50;

                if ((esquerdaBola + ellipse.Width) >= gridFutebol.Width)
                {
                    esquerdaBola = 0;
                    StopRolarBola();
                    return;
                }
            }
            else
            {
                esquerdaBola -= 50;
            }


            AbsoluteLayout.SetLayoutBounds(ellipse, new Rectangle(esquerdaBola, topoBola, ellipse.Width, ellipse.Height));

            flagJaMostrouGameOverOuGanhou = false;
        }

        /// <summary>
        /// Path 3: straight horizontal shot; topoBola is never changed, so the ball keeps the
        /// height it launched from.
        /// </summary>
        private void RolarBola3Margin()
        {

            double escalaMovimento = ellipse.Width;

            if (flagFoiGolOuNaoBateuTrave == true)
            {
                direcaoBola = 1;
                flagFoiGolOuNaoBateuTrave = false;
            }

            if ((esquerdaBola <= escalaMovimento) && (direcaoBola == 2))
            {
                timer.StopTimer();
                yBolaSuperior =(int) ellipse.Y;
                yBolaInferior = yBolaSuperior + (int)ellipse.Height;
                yPauTraveSuperior = (int)trave.Y;
                yPauTraveInferior = yPauTraveSuperior + (int)trave.Height;

                if (flagJaMostrouGameOverOuGanhou == false)
                {
                    DetectaColisaoGol();
                }


                if (flagFoiGolOuNaoBateuTrave == true)
                {
                    direcaoBola = 2;
                }
                else
                {
                    direcaoBola = 1;
                    try
                    {
                        DependencyService.Get<IAudio>().PlayAudioFile("Chute5.wav");
                    }
                    catch (Exception)
                    {
                    }
                }

                timer.StartTimer();
            }

            // With no vertical step here, each step is only the 50-unit horizontal move.
            if (direcaoBola == 1)// esquerda -> direita
            {
                esquerdaBola += 50;

                if ((esquerdaBola + ellipse.Width) >= gridFutebol.Width)
                {
                    esquerdaBola = 0;
                    StopRolarBola();
                    return;
                }
            }
            else
            {
                esquerdaBola -= 50;
            }

            AbsoluteLayout.SetLayoutBounds(ellipse, new Rectangle(esquerdaBola, topoBola, ellipse.Width, ellipse.Height));


            flagJaMostrouGameOverOuGanhou = false;
        }

        /// <summary>
        /// Path 4: mirror of path 2; moving left adds 10 to topoBola, so the ball drifts down the
        /// screen.
        /// </summary>
        private void RolarBola4Margin()
        {

            double escalaMovimento = ellipse.Width;

            if (flagFoiGolOuNaoBateuTrave == true)
            {
                direcaoBola = 1;
                flagFoiGolOuNaoBateuTrave = false;
            }

            if ((esquerdaBola <= escalaMovimento) && (direcaoBola == 2))
            {
                timer.StopTimer();
                yBolaSuperior =(int) ellipse.Y;
                yBolaInferior = yBolaSuperior + (int)ellipse.Height;
                yPauTraveSuperior = (int)trave.Y;
                yPauTraveInferior = yPauTraveSuperior + (int)trave.Height;

                if (flagJaMostrouGameOverOuGanhou == false)
                {
                    DetectaColisaoGol();
                }


                if (flagFoiGolOuNaoBateuTrave == true)
                {
                    direcaoBola = 2;
                }
                else
                {
                    direcaoBola = 1;
                    try
                    {
                        DependencyService.Get<IAudio>().PlayAudioFile("Chute5.wav");
                    }
                    catch (Exception)
                    {
                    }
                }

                timer.StartTimer();
            }

            // baseBola is adjusted opposite to topoBola but is not used to draw the ball.
            if (direcaoBola == 1)// esquerda -> direita
            {
                topoBola -= 10;
                baseBola += 10;
            }
            else
            {
                topoBola += 10;
                baseBola -= 10;
            }

            if (direcaoBola == 1)// esquerda -> direita
            {
                esquerdaBola += 50;

                if ((esquerdaBola + ellipse.Width) >= gridFutebol.Width)
                {
                    esquerdaBola = 0;
                    StopRolarBola();
                    return;
                }
            }
            else
            {
                esquerdaBola -= 50;
            }

            AbsoluteLayout.SetLayoutBounds(ellipse, new Rectangle(esquerdaBola, topoBola, ellipse.Width, ellipse.Height));

            flagJaMostrouGameOverOuGanhou = false;
        }

        /// <summary>
        /// Path 5: mirror of path 1; moving left adds 20 to topoBola per step, giving the steepest
        /// downward path.
        /// </summary>
        private void RolarBola5Margin()
        {

            double escalaMovimento = ellipse.Width;

            if (flagFoiGolOuNaoBateuTrave == true)
            {
                direcaoBola = 1;
                flagFoiGolOuNaoBateuTrave = false;
            }

            if ((esquerdaBola <= escalaMovimento) && (direcaoBola == 2))
            {
                timer.StopTimer();
                yBolaSuperior = (int)ellipse.Y;
                yBolaInferior = yBolaSuperior + (int)ellipse.Height;
                yPauTraveSuperior = (int)trave.Y;
                yPauTraveInferior = yPauTraveSuperior + (int)trave.Height;

                if (flagJaMostrouGameOverOuGanhou == false)
                {
                    DetectaColisaoGol();
                }


                if (flagFoiGolOuNaoBateuTrave == true)
                {
                    direcaoBola = 2;
                }
                else
                {
                    direcaoBola = 1;
                    try
                    {
                        DependencyService.Get<IAudio>().PlayAudioFile("Chute5.wav");
                    }
                    catch (Exception)
                    {
                    }
                }
                timer.StartTimer();
            }


            // Example: 5 steps to the left with this path move topoBola down by 100 before the
            // edge check.
            if (direcaoBola == 1)// esquerda -> direita
            {
                topoBola -= 20;
                baseBola += 20;
            }
            else
            {
                topoBola += 20;
                baseBola -= 20;
            }

            if (direcaoBola == 1)// esquerda -> direita
            {
                esquerdaBola += 50;

                if ((esquerdaBola + ellipse.Width) >= gridFutebol.Width)
                {
                    esquerdaBola = 0;
                    StopRolarBola();
                    return;
                }
            }
            else
            {
                esquerdaBola -= 50;
            }

            AbsoluteLayout.SetLayoutBounds(ellipse, new Rectangle(esquerdaBola, topoBola, ellipse.Width, ellipse.Height));


            flagJaMostrouGameOverOuGanhou = false;
        }

        /// <summary>
        /// Converts one spare ball into one extra attempt after confirmation, then saves the new
        /// spare count.
        /// </summary>
        private async void buttonExtraBalls_Click(object sender, EventArgs e)
        {
            // Example: with extraBall = 3 the prompt shows 2 remaining. With 0, the result is -1
            // and only the "no extra ball" alert appears.
            int restExtraBall = extraBall - 1;
            if (restExtraBall < 0)
            {
                await DisplayAlert("Extra Ball", "There is no extra ball", "Ok");
            }
            if (restExtraBall >= 0)
            {
                // DisplayAlert returns true for the first button, here "No", so false means the
                // player chose "Yes".
                bool resultado = await DisplayAlert("", "Add 1 extra ball\nWill rest " + restExtraBall.ToString() + " after add.", "No", "Yes");
                if (resultado == false)
                {
                    numeroTentativas = numeroTentativas + 1;
                    textBlockNumberTemptives.Text = numeroTentativas.ToString();
                    extraBall = extraBall - 1;
                    PersisteSettings();
                }
            }
        }

        /// <summary>
        /// After confirmation, clears level, goal count and spare balls, saves them and reloads
        /// level 0 with fresh attempts.
        /// </summary>
        private async void buttonReset_Click(object sender, EventArgs e)
        {
            // As with the extra-ball prompt, the buttons are "No"/"Yes", so false means the reset
            // was confirmed.
            bool resultado = await DisplayAlert("Reset Game", "Are you sure\nWill rest 0 extra ball", "No", "Yes");
            if (resultado == false)
            {
                contadorGols = 0;
                nivel = 0;
                extraBall = 0;
                PersisteSettings();
                textBlockLevel.Text = nivel.ToString();
                CarregaJogo();
            }
        }

        /// <summary>
        /// Launches a shot only when the ball is at its resting column. It uses one attempt and
        /// picks the roll path from the current random aim.
        /// </summary>
        private void ellipse_Tapped(object sender, EventArgs e)
        {
            // Compares esquerdaBola with the pitch width minus the ball width. Taps on a ball that
            // is away from that column are ignored, so a flying ball cannot be relaunched.
            if ((canvasGramado.Width - ellipse.Width) == esquerdaBola)
            {
                try
                {
                    DependencyService.Get<IAudio>().PlayAudioFile("Chute3.wav");
                }
                catch (Exception)
                {
                }
                numeroTentativas--;
                flagBola = true;
                textBlockNumberTemptives.Text = numeroTentativas.ToString();
                // Aim 0 to 4 maps to path 1 to 5: aim 0, tilted +45°, climbs fastest, aim 2 goes
                // straight, and aim 4, tilted −45°, drops fastest.
                if (angulo == 4)
                { 
                    animacaoRolarBola = 5;
                }
                if (angulo == 3)
                {
                    animacaoRolarBola = 4;
                }
                if (angulo == 2)
                {
                    animacaoRolarBola = 3;
                }
                if (angulo == 1)
                {
                    animacaoRolarBola = 2;
                }
                if (angulo == 0)
                {
                    animacaoRolarBola = 1;
                }

            }
        }

        /// <summary>
        /// Tapping the help image hands a fixed web address to the platform to open.
        /// </summary>
        private void imageHelp_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("http://apps.example/goalmobile"));
        }

    }
}
