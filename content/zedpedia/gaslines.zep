{
Gas Lines
Zedpedia
6
zedphoto
0
0
}
{
Some buildings explode when they are destroyed and damage everything close by.
}
