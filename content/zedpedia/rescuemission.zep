{
Rescue Mission
Zedpedia
5
zedphoto
0
0
}
{
Carry as many civilians as you can out of the city by helicopter.
}
