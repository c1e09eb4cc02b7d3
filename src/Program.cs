/*
 * Runs a console betting game on a race between two ASCII cars, with all of its state in static
 * fields of one class. Main checks the win and loss limits on the balance, takes a pick of car 1,
 * car 2 or the shop, and takes a stake. It then hands off to empieza, which draws a 3-2-1
 * countdown and advances both cars by random steps until one reaches the finish width. empieza
 * settles the stake and tallies the winner, while tienda spends points on either a tally screen or
 * a faster car. Screens move on by calling Main again rather than by returning, so the balance,
 * tallies and car choice carry across rounds through the shared fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace carrera
{
    class Program
    {
        // random
        static Random rnd = new Random();


        // Cars redefinible at menu
        public static String cars = "default";


        /// <summary>
        /// Default art for car 1, drawn in green in the upper lane; its second line is the one
        /// whose length empieza tests against the finish width.
        /// </summary>
        public static String caroned = @" ================\           
 |----------||@  \\   __ _   
 |____|_____|||_/_\\_|___|_  
<|  ___\    ||  1  | ____  | 
<| /    |___||_____|/    | | 
||/  O  |__________/  O  |_||
   \___/            \___/     ";


        /// <summary>
        /// Default art for car 2, drawn in red in the lower lane; it has the same shape as car 1,
        /// so both start the same distance from the finish.
        /// </summary>
        public static String cartwod = @" ================\           
 |----------||@  \\   __ _   
 |____|_____|||_/_\\_|___|_  
<|  ___\    ||  2  | ____  | 
<| /    |___||_____|/    | | 
||/  O  |__________/  O  |_||
   \___/            \___/     ";

        /// <summary>
        /// Shop car art for car 1. Its bottom line is the marker that move searches for to grant
        /// the extra step, so that line must stay identical here, in cartwon and in the check
        /// inside move.
        /// </summary>
        public static String caronen = @"   -       __
 --      ~( @\   \        
  _________]_[__/_>________
 /  ____ \ <>  1  |  ____  \
=\_/ __ \_\_______|_/ __ \__D
    (__)             (__)";
         /// <summary>
         /// Shop car art for car 2, with the same bottom-line marker as caronen.
         /// </summary>
         public static String cartwon = @"   -       __
 --      ~( @\   \        
  _________]_[__/_>________
 /  ____ \ <>  2  |  ____  \
=\_/ __ \_\_______|_/ __ \__D
    (__)             (__)";

        /// <summary>
        /// Car the player bet on, 1 or 2, set just before each race; empieza uses it both to settle
        /// the stake and to choose which lane gets the shop art.
        /// </summary>
        public static int coche = 1;
        /// <summary>
        /// Balance, starting at 1000. Main ends the game when it drops below 1 or reaches 10000,
        /// checking both at the top of each menu.
        /// </summary>
        public static int points = 1000;
        /// <summary>
        /// Stake of the current round, checked in Main to lie between 1 and points, then added or
        /// subtracted once by empieza.
        /// </summary>
        public static int apuesta = 0;

        /// <summary>
        /// Races run, ties included, so the green and red shares shown in the shop can add up to
        /// less than 100%.
        /// </summary>
        public static int total = 0;
        /// <summary>
        /// red and green count wins by lane (lower red car 2, upper green car 1), not by whether
        /// the player's pick won.
        /// </summary>
        public static int red = 0;
        public static int green = 0;
        
        /// <summary>
        /// Advances a car by shifting every line of its art right by the same random number of
        /// spaces, so the drawing keeps its shape while moving across the lane.
        /// </summary>
        public static String move(string car)
        {
            int bonus = 0;
           // The art itself decides the bonus: only the shop car strings contain this bottom line,
           // so no separate flag has to be passed in.
           if(car.Contains(@"=\_/ __ \_\_______|_/ __ \__D"))
            {
                bonus = 1;
            }
            string newcar = "";
            // The upper bound of rnd.Next is exclusive. A plain car moves 1 to 4 columns (average
            // 2.5) and a shop car moves 1 to 5 (average 3), which is the 20% gain the shop
            // advertises.
            int mov = rnd.Next(1, 5+bonus);
            // With mov = 3, three spaces are prefixed to every line, so the second line that
            // empieza compares against 205 grows by exactly 3.
            foreach (string line in car.Split('\n'))
            {
                for (int i = 0; i < mov; i++)
                {
                    newcar += " ";
                }
                newcar += line + '\n';
            }
            // Drops the '\n' appended after the final line. Without this, every move would add one
            // more padded empty line to the art.
            return newcar.Remove(newcar.Length - 1);
        }

        /// <summary>
        /// Shop screen. Option 1 charges 100 points and prints the race tallies, option 2 switches
        /// to the faster car, and exit goes back to the menu; any other input returns from tienda
        /// without a purchase.
        /// </summary>
        static void tienda() {
            Console.Clear();
            Console.WriteLine(@"
 _____________               _____________
/             \             /             \
|             |             |             |
|    SEE      |             |     CAR     |
|    STATS    |             |    5000P    |
|    100p     |             | +20% SPEED  |
|             |             |             |
\_____________/             \_____________/
       1                           2");
            Console.WriteLine("\n\n\n\nEscoge el prodcuto mediante su numero o escribe exit para volver al menu principal: ");
            String opt = Console.ReadLine();
            if(opt == "1")
            {
                // Each product is refused when the balance is below its price.
                if(points < 100)
                {
                    Console.WriteLine("No tienes suficiente dinero, pulsa enter para volver al menu principal.");
                    Console.ReadLine();
                    Main();
                }
                // The fee is taken before the tallies are shown. A player with exactly 100 points
                // drops to 0, and the bankruptcy check in Main fires when the menu is re-entered.
                points -= 100;
                Console.Clear();
                try
                {
                    Console.WriteLine(String.Format("Ha habido un total de {0} rondas.", total));
                    // Percentages use integer division and truncate, so green = 3 of total = 7
                    // gives 300 / 7 = 42%. With total at 0 the division throws
                    // DivideByZeroException, and the catch below prints only the return prompt.
                    Console.WriteLine(String.Format("El coche verde ha ganado {0} veces, que es un {1}% del total", green, green * 100 / total));
                    Console.WriteLine(String.Format("El coche rojo ha ganado {0} veces, que es un {1}% del total", red, red * 100 / total));
                    Console.WriteLine("Pulsa enter para volver al menu.");
                    Console.ReadLine();
                    Main();
                }
                catch(Exception)
                {
                    // Reached when no race has finished yet; the 100 points have already been
                    // spent.
                    Console.WriteLine("Pulsa enter para volver al menu.");
                    Console.ReadLine();
                    Main();
                }
                
            }
            else if(opt == "2")
            {
                if (points < 5000)
                {
                    Console.WriteLine("No tienes suficiente dinero, pulsa enter para volver al menu principal.");
                    Console.ReadLine();
                    Main();
                }
                // The shop car costs 5000 while play starts at 1000, so it can only be bought
                // after winnings; once bought it is not charged again.
                if (cars != "new")
                {
                    points -= 5000;
                }
                Console.Clear();
                // Setting this flag is what makes empieza swap in the shop art for whichever lane
                // the player backs in later rounds.
                cars = "new";
                Main();
            }
            else if(opt == "exit")
            {
                Main();
            }
        }


        /// <summary>
        /// Menu and stake entry for one round: the ending checks come first, then the car pick,
        /// then the stake, then the race. Invalid input at either prompt shows a message and
        /// restarts the menu through a nested Main call.
        /// </summary>
        static void Main()
        {
            // opciones y titulo
            Console.Clear();
            // A lost round with the whole balance staked leaves exactly 0, which ends the game
            // here.
            if(points < 1)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("Estas arruinado, has perdido el dinero de la universidad de tu hija apostando, pulsa enter para salir.");
                Console.WriteLine("\n\n\n\n");
                Console.ForegroundColor = ConsoleColor.Blue;
                Console.WriteLine(@"                                                                                                              
                                                                                                              ,,,)),,
                                                                                                            .'       `.
                                                                                                          _/   /   \   \_
                                                                                                         (_    O   O    _)
                                                                                                           |  .:(_):.  |
                                                                                                        _.--\  /---\  /--._
                                                                                                      ,'    |`-.___.-'|    `.
                                                                                                      >--.__||       ||__.--<
                                                                                                   __/     _)l_______l(_     \___
                                                                                                  (__\|_|_|_____________|_|_|/___)
                                                                                                       |#| /o\_______/o\ |#|
                                                                                                       |#||     _       ||#|
                                                                                                       |#||   =(.)__    ||#|
                                                                                                       |#||  ..(___/..  ||#|
                                                                                                       |#||      _      ||#|
                                                                                                       |#||      |      ||#|
                                                                                                       |#||     .^.     ||#|
                                                                                                       |#|l_____|_|_____l|#|
                                                                                                    .-/ /|:::::::::::::::|\ \-.
                                                                                                    |/ / |:::::::::::::::j \ \|
                                                                                                    / /  /---------------\  \ \
                                                                                                 .-/ /  /                 \  \ \-.
                                                                                                 |/_/__/___________________\__\_\|
                                                                                                 ||                             ||
                                                                                                 `|_____________________________|'");
                Console.ReadLine();
                Environment.Exit(0);


            }

            // Reaching 10000 is the win condition; for example, 5000 staked and won from a balance
            // of 5000.
            if(points >= 10000)
            {
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("Tienes 10000 puntos, eres rico y un ganador, pulsa enter para salir.");
                Console.ReadLine();
                Environment.Exit(0);
            }

            // The window title shows progress toward 10000 on every menu pass.
            Console.Title = String.Format("Tienes {0} puntos de 10000 para ganar.", points);
            Console.WriteLine("Por que coche apuestas (1) o (2), (3) para la tienda.");
            String option = Console.ReadLine();
            // Input is compared as whole lines, so an entry such as "1 " with a trailing space is
            // rejected as invalid.
            if (option == "3")
            {
                tienda();
            }
            if (option != "1" && option != "2")
            {
                Console.WriteLine("Opcion no valida, pulsa enter para volver al menu.");
                Console.ReadLine();
                Main();
            }
            Console.WriteLine(String.Format("Tienes {0} puntos, cuantos quieres apostar:", points));
            String apuestastext = Console.ReadLine();
            try
            {

                // int.Parse throws on text that is not a number or is outside int range, and the
                // catch handles both. A parsed value must lie between 1 and the current balance,
                // so with 1000 points the valid stakes are 1 to 1000.
                if (int.Parse(apuestastext) < 1 || int.Parse(apuestastext) > points)
                {
                    Console.WriteLine("Opcion no valida, pulsa enter para volver al menu.");
                    Console.ReadLine();
                    Main();
                }
                apuesta = int.Parse(apuestastext);
            }
            catch (Exception)
            {
                Console.WriteLine("Opcion no valida, pulsa enter para volver al menu.");
                Console.ReadLine();
                Main();
            }


          
           // Converts the chosen "1" or "2" into the lane number that empieza settles against.
           coche = int.Parse(option);
            empieza();
        }


        /// <summary>
        /// Runs one race and settles it. It picks the art, shows a three-second countdown, and
        /// animates until a car's second line reaches 205 characters. It then updates the tallies
        /// and the balance and re-enters the menu.
        /// </summary>
        public static void empieza()
        {
            
            String carone = "";
            String cartwo = "";
            // The shop car replaces only the lane the player backed. With cars == "new", betting
            // on 1 gives the green lane caronen and betting on 2 gives the red lane cartwon; the
            // other lane keeps its default art.
            if(coche == 1)
            {
                if(cars == "default")
                {
                    carone = caroned;
                    cartwo = cartwod;
                }
                else if(cars == "new")
                {
                    carone = caronen;
                    cartwo = cartwod;
                }
            }
            else if(coche == 2)
            {
                if (cars == "default")
                {
                    carone = caroned;
                    cartwo = cartwod;
                }
                else if (cars == "new")
                {
                    carone = caroned;
                    cartwo = cartwon;
                }
            }
            // Lane divider drawn above, between and below the two cars in every frame.
            String stripes = "-----------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------";
            // Countdown digits shown under the starting grid, one per second, before the race loop
            // begins.
            String text3 = @"



      
                                                                                                 333333333333333   
                                                                                                3:::::::::::::::33 
                                                                                                3::::::33333::::::3
                                                                                                3333333     3:::::3
                                                                                                            3:::::3
                                                                                                            3:::::3
                                                                                                    33333333:::::3 
                                                                                                    3:::::::::::3  
                                                                                                    33333333:::::3 
                                                                                                            3:::::3
                                                                                                            3:::::3
                                                                                                            3:::::3
                                                                                                3333333     3:::::3
                                                                                                3::::::33333::::::3
                                                                                                3:::::::::::::::33 
                                                                                                 333333333333333   ";

            String text2 = @"



      
                                                                                                 222222222222222    
                                                                                                2:::::::::::::::22  
                                                                                                2::::::222222:::::2 
                                                                                                2222222     2:::::2 
                                                                                                            2:::::2 
                                                                                                            2:::::2 
                                                                                                         2222::::2  
                                                                                                    22222::::::22   
                                                                                                  22::::::::222     
                                                                                                 2:::::22222        
                                                                                                2:::::2             
                                                                                                2:::::2             
                                                                                                2:::::2       222222
                                                                                                2::::::2222222:::::2
                                                                                                2::::::::::::::::::2
                                                                                                22222222222222222222";

            String text1 = @"



      
                                                                                                      1111111   
                                                                                                     1::::::1   
                                                                                                    1:::::::1   
                                                                                                    111:::::1   
                                                                                                       1::::1   
                                                                                                       1::::1   
                                                                                                       1::::1   
                                                                                                       1::::l   
                                                                                                       1::::l   
                                                                                                       1::::l   
                                                                                                       1::::l   
                                                                                                       1::::l   
                                                                                                    111::::::111
                                                                                                    1::::::::::1
                                                                                                    1::::::::::1
                                                                                                    111111111111";




            // Each countdown frame redraws the full grid, green car 1 above red car 2, followed by
            // one digit, then waits 1000 ms. The cars stay still until the loop below.
            Console.Clear();
            Console.WriteLine(stripes);
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(carone);
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(stripes);

            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(cartwo);
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(stripes);
            Console.WriteLine("\n\n\n\n\n");
            Console.WriteLine(text3);
            System.Threading.Thread.Sleep(1000);
            Console.Clear();
            Console.WriteLine(stripes);
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(carone);
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(stripes);


            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(cartwo);
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(stripes);
            Console.WriteLine("\n\n\n\n\n");
            Console.WriteLine(text2);
            System.Threading.Thread.Sleep(1000);
            Console.Clear();
            Console.WriteLine(stripes);
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(carone);
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(stripes);
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(cartwo);
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(stripes);
            Console.WriteLine("\n\n\n\n\n");
            Console.WriteLine(text1);
            System.Threading.Thread.Sleep(1000);
            Console.Clear();

            




            // The race runs while both cars' second art line is shorter than 205 characters. Each
            // move lengthens that line by the car's step, so its starting length sets how far the
            // car must travel, and a car whose second line is longer starts closer to the finish.
            while (carone.Split('\n')[1].Length < 205 && cartwo.Split('\n')[1].Length < 205)
            {
                Console.Clear();
                Console.WriteLine(stripes);
                // Both cars move in the same frame before the finish test runs again, which is
                // what allows a simultaneous crossing and so a tie.
                carone = move(carone);
                cartwo = move(cartwo);
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine(carone);
                Console.ForegroundColor = ConsoleColor.White;
                Console.WriteLine(stripes);
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(cartwo);
                Console.ForegroundColor = ConsoleColor.White;
                Console.WriteLine(stripes);
                Console.WriteLine("\n\n\n\n\n");


                // 200 ms per frame, against the 1000 ms per countdown frame.
                System.Threading.Thread.Sleep(200);
            }
            // Counted before settling, so ties are included in the round count that the shop
            // divides by.
            total++;
            // When both cross in the same frame neither of the first two branches matches, and the
            // race is a tie: the stake stays and neither car is credited.
            if (carone.Split('\n')[1].Length >= 205 && cartwo.Split('\n')[1].Length < 205)
            {
                // A green win counts for lane 1 whatever the bet. The stake then moves by whether
                // coche matches: with 1000 points and 300 staked on car 2, a green win leaves 700.
                green++;
                if (coche == 1) {

                    Console.ForegroundColor = ConsoleColor.Green;
                    Console.WriteLine(String.Format("Has ganado. (+{0} puntos)", apuesta));
                    Console.ForegroundColor = ConsoleColor.White;
                    points += apuesta;
                } else
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(String.Format("Has perdido. (-{0} puntos)", apuesta));
                    Console.ForegroundColor = ConsoleColor.White;
                    points -= apuesta;
                }
                    
            }
            else if (cartwo.Split('\n')[1].Length >= 205 && carone.Split('\n')[1].Length < 205)
            {
                // Mirror of the green branch: with 1000 points and 300 staked on car 2, a red win
                // leaves 1300.
                red++;
                if (coche == 2)
                {
                    Console.ForegroundColor = ConsoleColor.Green;
                    Console.WriteLine(String.Format("Has ganado. (+{0} puntos)", apuesta));
                    Console.ForegroundColor = ConsoleColor.White;
                    points += apuesta;
                }
                else
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(String.Format("Has perdido. (-{0} puntos)", apuesta));
                    Console.ForegroundColor = ConsoleColor.White;
                    points -= apuesta;
                }

            }
            else if (carone.Split('\n')[1].Length >= 205 && cartwo.Split('\n')[1].Length >= 205)
            {
                Console.WriteLine("Empate.");
            }
            else
            {
                Console.WriteLine("Empate.");
            }

            
            // The next round starts by re-entering Main, which checks the updated balance against
            // the win and bankruptcy limits before showing the menu.
            Console.WriteLine("Pulsa enter para volver a apostar.");
            Console.ReadLine();

            Main();

        }
    }
}
